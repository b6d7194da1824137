namespace Albelio.Services.Shipping
{
    /// <summary>
    /// Shipping service (the shipment services of the couriers are handed it; they call none of its members)
    /// </summary>
    public partial interface IShippingService
    {
    }
}
