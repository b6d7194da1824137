/*
 * Bundles the patient, topic and specialist report filter models into one view model, so a single
 * activity reports page can carry all three sets of criteria.
 */
using Albelio.Web.Framework.Mvc;
using System.Web;

namespace Albelio.Admin.Models.ActivityReports
{
    public class ActivityReportsModel :BaseAlbelioModel
    {
        /// <summary>
        /// Creates each sub-model here so none of the three is null when the page binds to it.
        /// </summary>
        public ActivityReportsModel()
        {
            PatientsReportModel=new PatientsReportModel();
            TopicsReportModel = new TopicsReportModel();
            SpecialistsReportModel= new SpecialistsReportModel();
        }
        public PatientsReportModel PatientsReportModel { get; set; }
        public TopicsReportModel TopicsReportModel { get; set; }
        public SpecialistsReportModel SpecialistsReportModel { get; set; }
    }
}
