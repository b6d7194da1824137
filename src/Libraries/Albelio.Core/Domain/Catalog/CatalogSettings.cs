using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Catalog
{
    /// <summary>
    /// Catalog settings
    /// </summary>
    public class CatalogSettings : ISettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether to display the number of products next to a category
        /// </summary>
        public bool ShowCategoryProductNumber { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether that number counts the products of the subcategories too
        /// </summary>
        public bool ShowCategoryProductNumberIncludingSubcategories { get; set; }
    }
}
