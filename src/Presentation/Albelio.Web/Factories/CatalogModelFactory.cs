namespace Albelio.Web.Factories
{
    /// <summary>
    /// Catalog model factory
    /// </summary>
    public partial class CatalogModelFactory : ICatalogModelFactory
    {
    }
}
