namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// Filter of consultations by whether they require a clinic visit
    /// </summary>
    public enum RequireClinicVisitFilter
    {
        No = 1,
        Yes = 2
    }
}
