namespace Albelio.Core.Domain.Orders
{
    /// <summary>
    /// Represents a use of a gift card
    /// </summary>
    public partial class GiftCardUsageHistory : BaseEntity
    {
        public int GiftCardId { get; set; }

        public int UsedWithOrderId { get; set; }

        public decimal UsedValue { get; set; }

        public virtual Order UsedWithOrder { get; set; }

        public virtual GiftCard GiftCard { get; set; }
    }
}
