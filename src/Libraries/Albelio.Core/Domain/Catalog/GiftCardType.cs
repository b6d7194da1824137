namespace Albelio.Core.Domain.Catalog
{
    /// <summary>
    /// Represents a gift card type: an e-gift card of a value, or of a quantity
    /// </summary>
    public enum GiftCardType
    {
        ByValue = 0,
        ByQuantity = 1
    }
}
