/*
 * Holds the filters for the topics report. Its properties carry a TopicsReport prefix, so their
 * names stay distinct from the patient model's similar fields when both are nested in one page
 * model.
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
    public class TopicsReportModel : BaseAlbelioModel
    {
        /// <summary>
        /// Nullable start and end dates let the range be open at either end.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.ActivityReport.Topics.StartDate")]
        [UIHint("DateNullable")]
        public DateTime? TopicsReportStartDate { get; set; }

        [AlbelioResourceDisplayName("Admin.ActivityReport.Topics.EndDate")]
        [UIHint("DateNullable")]
        public DateTime? TopicsReportEndDate { get; set; }

        [AlbelioResourceDisplayName("Admin.ActivityReport.Topics.ConsultationStatus")]
        public int TopicsReportConsultationStatusId { get; set; }
        /// <summary>
        /// Holds the options for TopicsReportConsultationStatusId. This class does not initialise
        /// it.
        /// </summary>
        public List<System.Web.Mvc.SelectListItem> TopicsReportConsultationStatusList { get; set; }

        /// <summary>
        /// Holds the string options for the single chosen topic value that follows.
        /// </summary>
        public List<string> TopicsReportOnlineNutritionistTopicsList { get; set; }

        [AlbelioResourceDisplayName("Admin.ActivityReport.Topics")]
        public string TopicsReportOnlineNutritionistTopics { get; set; }

        /// <summary>
        /// A free-text string, not a selection from a list.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.ActivityReport.Topics.Doctors")]
        public string Doctors { get; set; }
    }
}
