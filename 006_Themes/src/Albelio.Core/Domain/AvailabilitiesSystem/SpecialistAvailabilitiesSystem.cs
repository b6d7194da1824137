namespace Albelio.Core.Domain.AvailabilitiesSystem
{
    /// <summary>
    /// The system that keeps the specialists' availabilities: the program's own (Telemedica) or an outside one
    /// </summary>
    public enum SpecialistAvailabilitiesSystem
    {
        Telemedica = 0,
        Drasatra = 1,
        Old = 2
    }
}
