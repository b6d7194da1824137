/*
 * A flat row of the consultations report for one specialist and topic: appointment count and final
 * cost in total, then split into finished, cancelled and future appointments.
 */
namespace Albelio.Services.Doctor
{
    /// <summary>
    /// Represents a line of the specialists consultations report
    /// </summary>
    public partial class SpecialistsConsultationsReportLine
    {
        public string SpecialistName { get; set; }

        public string SpecialistEmail { get; set; }

        public string SpecialistTopicName { get; set; }

        /// <summary>
        /// Each count is paired with the cost field of the same group, e.g. FinishedAppointmentsNo
        /// with FinishedAppointmentsFinalCost.
        /// </summary>
        public int TotalAppointmentsNo { get; set; }

        public decimal TotalFinalCost { get; set; }

        public int FinishedAppointmentsNo { get; set; }

        public decimal FinishedAppointmentsFinalCost { get; set; }

        public int CancelledAppointmentsNo { get; set; }

        public decimal CancelledAppointmentsFinalCost { get; set; }

        public int FutureAppointmentsNo { get; set; }

        public decimal FutureAppointmentsFinalCost { get; set; }
    }
}
