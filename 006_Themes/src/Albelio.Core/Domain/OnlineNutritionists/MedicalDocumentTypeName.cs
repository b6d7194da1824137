namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents the type of a medical document a specialist generates
    /// </summary>
    public enum MedicalDocumentTypeName
    {
        Letter = 1,
        PersonalMedicalDocument = 2,
        MedicalPrescription = 3,
        MedicalReport = 4,
        MedicalRecommendationsConclusions = 5,
        MedicalRecommendations = 6,
        Treatment = 7,
        MedicalDocument = 8,
        ProformaInvoice = 9
    }
}
