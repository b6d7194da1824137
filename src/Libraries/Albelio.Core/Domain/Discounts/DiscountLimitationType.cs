namespace Albelio.Core.Domain.Discounts
{
    /// <summary>
    /// Represents how often a discount can be used
    /// </summary>
    public enum DiscountLimitationType
    {
        NTimesOnly = 25
    }
}
