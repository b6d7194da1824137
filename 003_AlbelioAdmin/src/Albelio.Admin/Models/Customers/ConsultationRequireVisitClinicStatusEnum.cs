/*
 * Three-way filter on whether a consultation requires a clinic visit, each member tagged with a
 * Description key; All is zero, the unset default.
 */
using System.ComponentModel;

namespace Albelio.Admin.Models.Customers
{
    public enum ConsultationRequireVisitClinicStatus
    {
        [Description("Admin.Consultation.List.RequireVisitClinicStatus.All")]
        All = 0,
        [Description("Admin.Consultation.List.RequireVisitClinicStatus.NotRequired")]
        NotRequired = 1,
        [Description("Admin.Consultation.List.RequireVisitClinicStatus.Required")]
        Required = 2,
    }
}
