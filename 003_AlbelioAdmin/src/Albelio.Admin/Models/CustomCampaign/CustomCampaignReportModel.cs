/*
 * One row of a per-campaign usage report, with counts of valid and cancelled usages, the number of
 * valid users, and cost and discount totals for valid usages.
 */
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.CustomCampaign
{
    public class CustomCampaignReportModel : BaseAlbelioEntityModel
    {
        public string CampaignName {  get; set; }
        /// <summary>
        /// The dates are strings that arrive already formatted for display.
        /// </summary>
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string DetailsForDate { get; set; }
        public int ValidNumberOfUsages { get; set; }
        public int CancelledNumberOfUsages { get; set; }
        public int ValidNumberOfUsers { get; set; }
        public decimal ValidUsagesInitialCost {  get; set; }
        public decimal ValidUsagesFinalCost {  get; set; }
        public decimal ValidUsagesDiscount {  get; set; }

    }
}
