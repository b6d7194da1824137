/*
 * Holds the filters for the specialist report: an optional appointment date range, a consultation
 * status, a chosen nutritionist and a chosen topic. Each chosen value sits next to the list of
 * options it comes from.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.UI;

namespace Albelio.Admin.Models.ActivityReports
{
    public class SpecialistsReportModel : BaseAlbelioModel
    {
        /// <summary>
        /// The range is on appointment dates. Both ends are nullable, so either may be left open.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.ActivityReport.Specialists.StartDate")]
        [UIHint("DateNullable")]
        public DateTime? StartAppointmentDate { get; set; }

        [AlbelioResourceDisplayName("Admin.ActivityReport.Specialists.EndDate")]
        [UIHint("DateNullable")]
        public DateTime? EndAppointmentDate { get; set; }

        /// <summary>
        /// Holds the id of the chosen status. The options come from
        /// SpecialistConsultationStatusList, which this class never creates.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.ActivityReport.Specialists.ConsultationStatus")]
        public int SpecialistConsultationStatusId { get; set; }
        public List<System.Web.Mvc.SelectListItem> SpecialistConsultationStatusList { get; set; }


        /// <summary>
        /// Holds the string options for OnlineNutritionist. The selection is kept as the string
        /// itself, not as an id.
        /// </summary>
        public List<string> OnlineNutritionists { get; set; }

        [AlbelioResourceDisplayName("Admin.ActivityReport.Specialists.OnlineNutritionist")]
        public string OnlineNutritionist { get; set; }

        /// <summary>
        /// Holds the string options for TopicForOnlineNutritionist. Like the other lists here, it
        /// is null until a caller sets it.
        /// </summary>
        public List<string> TopicsForOnlineNutritionist { get; set; }

        [AlbelioResourceDisplayName("Admin.ActivityReport.Specialists.Topic")]
        public string TopicForOnlineNutritionist { get; set; }
    }
}
