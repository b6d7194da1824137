/*
 * Consultation states for a patients report, each tagged with a Description holding a dotted key
 * rather than display text.
 */
using System.ComponentModel;

namespace Albelio.Admin.Models.ActivityReports
{
    public enum ConsultationStatusForReport
    {
        /// <summary>
        /// Default is 0, so an unset value reads as Default; the rest count up in declared order,
        /// from Unpaid as 1 to Paid as 5.
        /// </summary>
        [Description("Admin.PatientsReport.ConsultationStatus.Default")]
        Default = 0,
        [Description("Admin.PatientsReport.ConsultationStatus.Unpaid")]
        Unpaid,
        [Description("Admin.PatientsReport.ConsultationStatus.Pending")]
        Pending,
        [Description("Admin.PatientsReport.ConsultationStatus.Past")]
        Past,
        [Description("Admin.PatientsReport.ConsultationStatus.Cancelled")]
        Cancelled,
        [Description("Admin.PatientsReport.ConsultationStatus.Paid")]
        Paid,
    }
}
