using System.Collections.Generic;

namespace Albelio.Plugin.Widgets.MegaMenu.Models.Public
{
    /// <summary>
    /// A tree node. Children hold the same type, so the menu nests to whatever depth the builder
    /// fills in.
    /// </summary>
    public class MegaMenuItemModel
    {
        /// <summary>
        /// Name and Url are non-nullable but start as default!, so whoever builds the model must
        /// set both before rendering.
        /// </summary>
        public int CategoryId { get; set; }
        public string Name { get; set; } = default!;
        public string Url { get; set; } = default!;

        /// <summary>
        /// Category-level picture (optional; set by IMegaMenuModelFactory).
        /// </summary>
        public string? PictureUrl { get; set; }

        /// <summary>
        /// Published product count for the category itself (optional).
        /// </summary>
        public int? ProductCount { get; set; }

        /// <summary>
        /// Whether the Mega Menu is enabled for this category via override or default.
        /// </summary>
        public bool IsMega { get; set; }

        /// <summary>
        /// Banner image URL (resolved from override.BannerPictureId via IPictureService)
        /// </summary>
        public string? BannerImageUrl { get; set; }

        /// <summary>
        /// Banner link URL (from override.BannerLinkUrl, external or internal)
        /// </summary>
        public string? BannerLinkUrl { get; set; }

        /// <summary>
        /// Localized HTML content (more info text) - displayed in menu banner or panel/modal
        /// Format: HTML (e.g., <p>Text <a href="/category">link</a>, more text <a href="/category2">link</a></p>)
        /// </summary>
        public string? BannerHtml { get; set; }

        /// <summary>
        /// Number of columns for subcategories (override or default)
        /// </summary>
        public int Columns { get; set; } = 4;

        /// <summary>
        /// Direct child subcategories (if depthAllowed > currentDepth)
        /// </summary>
        public IList<MegaMenuItemModel> Children { get; set; } = new List<MegaMenuItemModel>();

        /// <summary>
        /// Extra non-product-category groups appended at the bottom of the left column
        /// (Manufacturers, Brands, Topics). Populated only on root items when the
        /// corresponding placement setting is LeftColumn.
        /// </summary>
        public IList<MegaMenuLinkGroup> ExtraGroups { get; set; } = new List<MegaMenuLinkGroup>();

        /// <summary>
        /// Featured products from override
        /// </summary>
        public IList<MegaMenuFeaturedProduct> FeaturedProducts { get; set; } = new List<MegaMenuFeaturedProduct>();
    }

    /// <summary>
    /// Generic titled group of navigation links, rendered as a small heading plus
    /// a list — used for Manufacturers / Brands / Topics in the left column.
    /// </summary>
    public class MegaMenuLinkGroup
    {
        /// <summary>
        /// Title is optional, so a group may render without a heading.
        /// </summary>
        public string? Title { get; set; }
        /// <summary>
        /// Kind defaults to Custom, so builders must set it for Manufacturers, Brands or Topics
        /// groups.
        /// </summary>
        public MegaMenuLinkGroupKind Kind { get; set; } = MegaMenuLinkGroupKind.Custom;
        /// <summary>
        /// Items reuse MegaMenuItemModel, so group links render with the same shape as category
        /// entries.
        /// </summary>
        public IList<MegaMenuItemModel> Items { get; set; } = new List<MegaMenuItemModel>();
    }

    /// <summary>
    /// Price is a string rather than a number, so no arithmetic or numeric sorting can be done on
    /// it here.
    /// </summary>
    public class MegaMenuFeaturedProduct
    {
        public int ProductId { get; set; }
        public string Name { get; set; } = default!;
        public string Url { get; set; } = default!;

        /// <summary>
        /// Product picture URL (optional; set by IMegaMenuModelFactory when available).
        /// </summary>
        public string? PictureUrl { get; set; }
        public string Price { get; set; } = default!;
    }
}
