/*
 * Catalog category with a name, a parent category id, menu and publishing flags, a deleted flag
 * and a sort order. It is localizable and slug-capable through its interfaces.
 */
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Seo;

namespace Albelio.Core.Domain.Catalog
{
    /// <summary>
    /// Represents a category
    /// </summary>
    public partial class Category : BaseEntity, ILocalizedEntity, ISlugSupported
    {
        public string Name { get; set; }

        public int ParentCategoryId { get; set; }

        public bool IncludeInTopMenu { get; set; }

        public bool Published { get; set; }

        public bool Deleted { get; set; }

        public int DisplayOrder { get; set; }
    }
}
