using System.Collections.Generic;
using Albelio.Core.Domain.Orders;

namespace Albelio.Services.Orders
{
    /// <summary>
    /// Gift card service
    /// </summary>
    public partial interface IGiftCardService
    {
        /// <summary>
        /// Gets the gift cards (activated or not, of a coupon code)
        /// </summary>
        IList<GiftCard> GetAllGiftCards(bool? isGiftCardActivated = null, string giftCardCouponCode = null);

        /// <summary>
        /// Gets the gift cards bought with the items of an order
        /// </summary>
        IList<GiftCard> GetGiftCardsByPurchasedWithOrderId(int purchasedWithOrderId);

        void InsertGiftCard(GiftCard giftCard);

        void UpdateGiftCard(GiftCard giftCard);

        /// <summary>
        /// Generates a new gift card code
        /// </summary>
        string GenerateGiftCardCode();
    }
}
