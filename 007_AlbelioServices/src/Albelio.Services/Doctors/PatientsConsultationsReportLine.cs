/*
 * Holds one row of a report of patients for a doctor: name, email, topic, appointment count and
 * their total final cost.
 */
namespace Albelio.Services.Doctors
{
    /// <summary>
    /// Patient by doctor report line
    /// </summary>
    public partial class PatientsConsultationsReportLine
    {
        public string FullName { get; set; }

        public string Email { get; set; }

        public string OnlineNutritionistTopic { get; set; }

        public int AppointmentsNo { get; set; }

        public decimal AppointmentsFinalCost { get; set; }
    }
}
