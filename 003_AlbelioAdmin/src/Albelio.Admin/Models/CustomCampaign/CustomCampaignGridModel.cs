/*
 * A single row of the custom campaign grid. Period and last-update values arrive as display
 * strings, while status and voucher flags stay typed, so the grid can format or act on them.
 */
using Albelio.Core.Domain.CustomCampaigns;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;
using System.Web;

namespace Albelio.Admin.Models.CustomCampaign
{
    /// <summary>
    /// Represents a custom campaign grid model
    /// </summary>
    public class CustomCampaignGridModel : BaseAlbelioEntityModel
    {
        #region Properties

        /// <summary>
        /// Overrides the base entity Id only to attach a grid-specific label.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Promotions.Campaigns.List.ID")]
        public override int Id { get; set; }

        [AlbelioResourceDisplayName("Admin.Promotions.Campaigns.List.Name")]
        public string Name { get; set; }

        [AlbelioResourceDisplayName("Admin.Promotions.Campaigns.List.PeriodOfValidity")]
        public string PeriodOfValidity { get; set; }

        [AlbelioResourceDisplayName("Admin.Promotions.Campaigns.List.Applicability")]
        public string Applicability { get; set; }

        /// <summary>
        /// The name suggests a bool, but the type is the CampaignStatus enum, so it can hold more
        /// than two states.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Promotions.Campaigns.List.Active")]
        public CampaignStatus IsActive { get; set; }

        [AlbelioResourceDisplayName("Admin.Promotions.Campaigns.List.LastUpdate")]
        public string LastUpdate { get; set; }

        [AlbelioResourceDisplayName("Admin.Promotions.Campaigns.List.VouchersGenerated")]
        public bool VouchersGenerated { get; set; }

        /// <summary>
        /// These three flags have no label, so they are not shown as columns. Their values must be
        /// set by whoever builds the row.
        /// </summary>
        public bool ValidityPeriodExpired { get; set; }
        public bool IsWithinValidityPeriod { get; set; }
        public bool UsedVouchers { get; set; }
        #endregion
    }
}
