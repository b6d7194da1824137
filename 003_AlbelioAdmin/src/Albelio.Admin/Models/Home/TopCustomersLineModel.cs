/*
 * One row of a top-customers report: the customer's id and display text, plus the counts and
 * monetary values of finished and canceled consultations.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Home
{
    public class TopCustomersLineModel : BaseAlbelioModel
    {
        public int CustomerId { get; set; }

        [AlbelioResourceDisplayName("Admin.SalesReport.Bestsellers.Fields.Name")]
        public string CustomerInfo { get; set; }

        /// <summary>
        /// The finished and canceled counts share one resource key, and so do the two values. Their
        /// labels therefore read the same, and only the property name tells them apart.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.SalesReport.Bestsellers.Fields.ConsultationsNumber")]
        public int NumberOfFinishedConsultations { get; set; }

        [AlbelioResourceDisplayName("Admin.SalesReport.Bestsellers.Fields.ConsultationsNumber")]
        public int NumberOfCanceledConsultations { get; set; }

        /// <summary>
        /// The values are strings, so amounts arrive already formatted for display.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.SalesReport.Bestsellers.Fields.ConsultationsValue")]
        public string ValueOfFinishedConsultations { get; set; }

        [AlbelioResourceDisplayName("Admin.SalesReport.Bestsellers.Fields.ConsultationsValue")]
        public string ValueOfCanceledConsultations { get; set; }
    }
}
