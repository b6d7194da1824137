/*
 * Describes a discount campaign: its start and end dates, whether it covers all specialities,
 * whether a user may use it more than once, the discount and how to read it, its status, its
 * voucher code base and numeric range, and who created and last edited it.
 */
using System;
using Albelio.Core.Domain.Customers;

namespace Albelio.Core.Domain.CustomCampaigns
{
    /// <summary>
    /// Represents a campaign of discount vouchers for consultations (of all specialities, or of chosen topics)
    /// </summary>
    public partial class CustomCampaign : BaseEntity
    {
        public string Name { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public bool AllSpecialities { get; set; }

        public bool UnlimitedTimesPerUser { get; set; }

        public DiscountType DiscountType { get; set; }

        /// <summary>
        /// Read as a percentage when DiscountType is Procentual and as an amount when it is
        /// Valoric.
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// Active and Activated share one stored value, as do Inactive and Deactivated.
        /// </summary>
        public CampaignStatus Status { get; set; }

        public bool VouchersGenerated { get; set; }

        public string VouchersCodeBase { get; set; }

        public int VouchersCodeRangeStart { get; set; }

        public int VouchersCodeRangeEnd { get; set; }

        public bool UsedVouchers { get; set; }

        public bool Deleted { get; set; }

        public DateTime CreatedAt { get; set; }

        public int CreatedById { get; set; }

        public virtual Customer CreatedBy { get; set; }

        public DateTime LastEdittedAt { get; set; }

        public int LastEdittedById { get; set; }

        public virtual Customer LastEdittedBy { get; set; }
    }
}
