namespace Albelio.Services.Common
{
    /// <summary>
    /// PDF service
    /// </summary>
    public partial interface IPdfService
    {
        /// <summary>
        /// Fills a PDF form: each property of the template model fills the form field of its name; the logo and the
        /// signature images go where the fields "Logo" and "Signature" stand
        /// </summary>
        byte[] FillPdfTemplate(object template, string templatePath, string logopath, string signature);
    }
}
