/*
 * Holds the filters for the patient activity report: an optional date range, a consultation status
 * chosen from a list, a topic chosen from a list of names, and free-text name and email fields.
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
    public class PatientsReportModel : BaseAlbelioModel
    {
        /// <summary>
        /// Both dates are nullable, so either end of the range can be left open. The DateNullable
        /// hint picks the editor template for that.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.ActivityReport.Patients.StartDate")]
        [UIHint("DateNullable")]
        public DateTime? StartDate { get; set; }

        [AlbelioResourceDisplayName("Admin.ActivityReport.Patients.EndDate")]
        [UIHint("DateNullable")]
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Holds the id of the chosen status. Its options live in ConsultationStatusList, which
        /// this class does not initialise, so the caller must assign it.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.ActivityReport.Patients.ConsultationStatus")]
        public int ConsultationStatusId { get; set; }
        public List<System.Web.Mvc.SelectListItem> ConsultationStatusList { get; set; }

        /// <summary>
        /// Holds the plain-string choices for OnlineNutritionistTopic below. Like the status list,
        /// it stays null until assigned.
        /// </summary>
        public List<string> OnlineNutritionistTopics {  get; set; }

        [AlbelioResourceDisplayName("Admin.ActivityReport.Patients.OnlineNutritionistTopic")]
        public string OnlineNutritionistTopic { get; set; }

        [AlbelioResourceDisplayName("Admin.ActivityReport.Patients.Name")]
        public string Name { get; set; }

        public string Email { get; set; }
    }
}
