namespace Albelio.Services.Catalog
{
    /// <summary>
    /// Manufacturer service (the sales report pages take it in and call none of its members)
    /// </summary>
    public partial interface IManufacturerService
    {
    }
}
