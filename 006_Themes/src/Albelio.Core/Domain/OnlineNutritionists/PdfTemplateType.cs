namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents the type of a PDF template (the admin pages and the token provider name them MedicalReport,
    /// MedicalDocument, ProformaInvoice; the documents generator Report, GeneralDocument, Proforma)
    /// </summary>
    public enum PdfTemplateType
    {
        MedicalReport = 1,
        Report = MedicalReport,
        MedicalDocument = 2,
        GeneralDocument = MedicalDocument,
        ProformaInvoice = 3,
        Proforma = ProformaInvoice
    }
}
