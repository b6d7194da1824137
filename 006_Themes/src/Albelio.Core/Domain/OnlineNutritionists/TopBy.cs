namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Top specialties ordering
    /// </summary>
    public enum TopBy
    {
        QuantityThenValue = 1,
        ValueThenQuantity = 2
    }
}
