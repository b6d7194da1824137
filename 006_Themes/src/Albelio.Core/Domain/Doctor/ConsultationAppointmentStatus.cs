namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// Statuses of a consultation's appointment, as the values of ConsultationStatus they stand for
    /// </summary>
    public static class ConsultationAppointmentStatus
    {
        public const int CanceledByCustomer = (int)ConsultationStatus.CancelledByCustomerWithRefund;

        public const int CanceledByOnlineNutritionist = (int)ConsultationStatus.ByDoctor;
    }
}
