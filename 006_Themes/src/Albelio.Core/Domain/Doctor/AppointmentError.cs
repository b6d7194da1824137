namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// Errors of an appointment booked in an outside availabilities system
    /// </summary>
    public enum AppointmentError
    {
        PinIsEmpty = 1,
        SlotIsNotAvailable = 2
    }
}
