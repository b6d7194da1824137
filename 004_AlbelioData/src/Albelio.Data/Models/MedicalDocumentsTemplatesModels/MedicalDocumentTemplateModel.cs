namespace Albelio.Data.Models.MedicalDocumentsTemplatesModels
{
    /// <summary>
    /// Represents the clinic's fields of a PDF form template (each property fills the form field of its name)
    /// </summary>
    public partial class MedicalDocumentTemplateModel
    {
        public string ClinicName { get; set; }
        public string ClinicAddress { get; set; }
        public string ClinicEmail { get; set; }
        public string ClinicPhoneNumber { get; set; }
        public string ClinicWebsite { get; set; }
    }
}
