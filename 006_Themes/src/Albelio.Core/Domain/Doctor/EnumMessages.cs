namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// Errors of an appointment checked in the program's own availabilities (after those of AppointmentError)
    /// </summary>
    public static class EnumMessages
    {
        public const int HourError = 3;

        public const int AlreadyHaveAppointmentForThisInterval = 4;
    }
}
