/*
 * One row of a top-specialties report: the specialty id and name, the quantity as an int and the
 * total value as preformatted text.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Home
{
    public class TopSpecialtiesLineModel : BaseAlbelioModel
    {
        public int SpecialtyId { get; set; }

        [AlbelioResourceDisplayName("Admin.SalesReport.Bestsellers.Fields.Name")]
        public string SpecialtyName { get; set; }

        [AlbelioResourceDisplayName("Admin.SalesReport.Bestsellers.Fields.TotalAmount")]
        public string TotalValue { get; set; }

        [AlbelioResourceDisplayName("Admin.SalesReport.Bestsellers.Fields.TotalQuantity")]
        public int TotalQuantity { get; set; }
    }
}
