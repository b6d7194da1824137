/*
 * Gift card record: its amount, activation state, coupon code, type, recipient and sender details,
 * and delivery time. It may point back to the order item it was bought with and keeps a history of
 * its uses. The type is stored as an integer id and read through the GiftCardType enum.
 */
using System;
using System.Collections.Generic;
using Albelio.Core.Domain.Catalog;

namespace Albelio.Core.Domain.Orders
{
    /// <summary>
    /// Represents a gift card
    /// </summary>
    public partial class GiftCard : BaseEntity
    {
        private ICollection<GiftCardUsageHistory> _giftCardUsageHistory;

        public decimal Amount { get; set; }

        public bool IsGiftCardActivated { get; set; }

        public string GiftCardCouponCode { get; set; }

        public int GiftCardTypeId { get; set; }

        /// <summary>
        /// Null means no order item is linked to the card.
        /// </summary>
        public int? PurchasedWithOrderItemId { get; set; }

        public string RecipientName { get; set; }

        public string RecipientEmail { get; set; }

        public string SenderName { get; set; }

        public string SenderEmail { get; set; }

        public string Message { get; set; }

        public bool IsRecipientNotified { get; set; }

        public DateTime CreatedOnUtc { get; set; }

        /// <summary>
        /// Gets or sets when the card is to be delivered to its recipient
        /// </summary>
        public DateTime DeliveryTime { get; set; }

        public GiftCardType GiftCardType
        {
            // Id 1 reads as ByQuantity, the same value as IntangibleGift. An id of 2 reads as
            // Virtual, a type the gift card task leaves alone.
            get { return (GiftCardType)this.GiftCardTypeId; }
            set { this.GiftCardTypeId = (int)value; }
        }

        public virtual OrderItem PurchasedWithOrderItem { get; set; }

        public virtual ICollection<GiftCardUsageHistory> GiftCardUsageHistory
        {
            // Created empty on first access, so code reading the usage history never meets null.
            get { return _giftCardUsageHistory ?? (_giftCardUsageHistory = new List<GiftCardUsageHistory>()); }
            protected set { _giftCardUsageHistory = value; }
        }
    }
}
