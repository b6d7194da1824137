using System;

namespace Albelio.Core.Domain.Discounts
{
    /// <summary>
    /// Represents a discount: an amount or a percentage, in a period, with a coupon code, used a limited number of times
    /// </summary>
    public partial class Discount : BaseEntity
    {
        public string Name { get; set; }

        public int DiscountTypeId { get; set; }

        public bool UsePercentage { get; set; }

        public decimal DiscountPercentage { get; set; }

        public decimal DiscountAmount { get; set; }

        public DateTime? StartDateUtc { get; set; }

        public DateTime? EndDateUtc { get; set; }

        public bool RequiresCouponCode { get; set; }

        public string CouponCode { get; set; }

        public int DiscountLimitationId { get; set; }

        /// <summary>
        /// Gets or sets how many times the discount can be used (the limitation of N times)
        /// </summary>
        public int LimitationTimes { get; set; }

        public DiscountType DiscountType
        {
            get { return (DiscountType)this.DiscountTypeId; }
            set { this.DiscountTypeId = (int)value; }
        }

        public DiscountLimitationType DiscountLimitation
        {
            get { return (DiscountLimitationType)this.DiscountLimitationId; }
            set { this.DiscountLimitationId = (int)value; }
        }
    }
}
