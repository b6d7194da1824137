namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// Represents the status of a consultation
    /// </summary>
    public enum ConsultationStatus
    {
        Undefined = 0,
        Pending = 1,
        New = 2,
        Scheduled = 3,
        Upcoming = 4,
        ForScheduling = 5,
        WaitingForResponse = 6,
        WaitingAnswer = 7,
        Accepted = 8,
        Paid = 9,
        NotPaid = 10,
        Active = 11,
        Ongoing = 12,
        InProgress = 13,
        AnswerGiven = 14,
        Finished = 15,
        Ended = 16,
        Done = 17,
        Completed = 18,
        CompleteWithCancelledPayments = 19,
        Missed = 20,
        MarkedAsNoShow = 21,
        NotRecovered = 22,
        Rescheduled = 23,
        ManuallyChanged = 24,
        AppointmentNotYet = 25,
        DocSchedPending = 26,
        PadesScheduledPaymentsWaiting = 27,
        PadesCancelledAppointment = 28,
        CancelledByClinic = 29,
        CanceledBySystem = 30,
        ByDoctor = 31,
        CancelledDueMissingArrangements = 32,
        CancelledByCustomerWithRefund = 33,
        CancelledByCustomerWithOutRefund = 34,
        CancelledByLanroliaWithOutRefund = 35,
        NotPaidOrParticipating = 36,
        NotPaidAndExpired = 37
    }
}
