namespace Albelio.Core.Domain.Catalog
{
    /// <summary>
    /// Represents a gift card type: an e-gift card of a value, or of a quantity
    /// </summary>
    public enum GiftCardType
    {
        ByValue = 0,
        ByQuantity = 1,
        /// <summary>
        /// A gift card with no order to wait for (the gift card task activates it on its day): the card by quantity
        /// </summary>
        IntangibleGift = ByQuantity,
        /// <summary>
        /// A gift card the gift card task leaves alone (none of this shop's cards)
        /// </summary>
        Virtual = 2
    }
}
