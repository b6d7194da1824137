using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Catalog
{
    /// <summary>
    /// Catalog settings
    /// </summary>
    public class CatalogSettings : ISettings
    {
    }
}
