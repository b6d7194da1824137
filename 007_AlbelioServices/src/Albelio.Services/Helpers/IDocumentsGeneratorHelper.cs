using Albelio.Core.Domain.OnlineNutritionists;

namespace Albelio.Services.Helpers
{
    /// <summary>
    /// Generates the medical PDF documents
    /// </summary>
    public partial interface IDocumentsGeneratorHelper
    {
        /// <summary>
        /// Generates the PDF of a document template (medical report, medical document, proforma invoice), its tokens
        /// replaced with the patient's, the consultation's and the specialist's data
        /// </summary>
        byte[] GeneratePdfByDocumentType(string logopath, string signature, string profilePicture, MedicalDocumentModel medicalDocumentModel, PdfTemplateType templateType);
    }
}
