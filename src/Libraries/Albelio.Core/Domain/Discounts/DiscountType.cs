namespace Albelio.Core.Domain.Discounts
{
    /// <summary>
    /// Represents what a discount is applied to
    /// </summary>
    public enum DiscountType
    {
        AssignedToOrderSubTotal = 20
    }
}
