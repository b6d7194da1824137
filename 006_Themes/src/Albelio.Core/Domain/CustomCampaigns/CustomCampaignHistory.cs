/*
 * Keeps a snapshot of a custom campaign as a separate entity. The copying constructor fills the
 * snapshot from the campaign's values at the moment it runs. The copied values are numbers, dates,
 * flags and strings, so later edits to the campaign do not change a snapshot already built.
 */
using System;

namespace Albelio.Core.Domain.CustomCampaigns
{
    /// <summary>
    /// Represents a custom campaign as it was saved (one row each time it is inserted or updated)
    /// </summary>
    public partial class CustomCampaignHistory : BaseEntity
    {
        /// <summary>
        /// Builds an empty snapshot with every field at its default value.
        /// </summary>
        public CustomCampaignHistory()
        {
        }

        /// <summary>
        /// Copies every campaign field this type has a place for, which leaves out UsedVouchers,
        /// the creator fields and the editor navigation property. A null campaign throws on the
        /// first read. The campaign's Id is read now, so a campaign that has no id yet gives a
        /// CustomCampaignId of zero.
        /// </summary>
        public CustomCampaignHistory(CustomCampaign customCampaign)
        {
            CustomCampaign = customCampaign;
            CustomCampaignId = customCampaign.Id;
            Name = customCampaign.Name;
            StartDate = customCampaign.StartDate;
            EndDate = customCampaign.EndDate;
            AllSpecialities = customCampaign.AllSpecialities;
            UnlimitedTimesPerUser = customCampaign.UnlimitedTimesPerUser;
            DiscountType = customCampaign.DiscountType;
            Discount = customCampaign.Discount;
            Status = customCampaign.Status;
            VouchersGenerated = customCampaign.VouchersGenerated;
            VouchersCodeBase = customCampaign.VouchersCodeBase;
            VouchersCodeRangeStart = customCampaign.VouchersCodeRangeStart;
            VouchersCodeRangeEnd = customCampaign.VouchersCodeRangeEnd;
            Deleted = customCampaign.Deleted;
            LastEdittedAt = customCampaign.LastEdittedAt;
            LastEdittedById = customCampaign.LastEdittedById;
        }

        public int CustomCampaignId { get; set; }

        public virtual CustomCampaign CustomCampaign { get; set; }

        public string Name { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public bool AllSpecialities { get; set; }

        public bool UnlimitedTimesPerUser { get; set; }

        public DiscountType DiscountType { get; set; }

        public decimal Discount { get; set; }

        public CampaignStatus Status { get; set; }

        public bool VouchersGenerated { get; set; }

        public string VouchersCodeBase { get; set; }

        public int VouchersCodeRangeStart { get; set; }

        public int VouchersCodeRangeEnd { get; set; }

        public bool Deleted { get; set; }

        public DateTime LastEdittedAt { get; set; }

        public int LastEdittedById { get; set; }
    }
}
