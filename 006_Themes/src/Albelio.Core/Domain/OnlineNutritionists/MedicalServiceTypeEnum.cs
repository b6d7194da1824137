namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents the type of a medical service (treatment course)
    /// </summary>
    public enum MedicalServiceTypeEnum
    {
        Consultation = 1,
        Treatment = 2
    }
}
