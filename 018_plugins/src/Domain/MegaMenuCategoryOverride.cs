namespace Albelio.Plugin.Widgets.MegaMenu.Domain;

/// <summary>
/// Represents a MegaMenu category override
/// </summary>
public class MegaMenuCategoryOverride
{
    /// <summary>
    /// Gets or sets the category ID
    /// </summary>
    public int CategoryId { get; set; }

    /// <summary>
    /// Gets or sets whether Mega menu is enabled for this category (overrides default)
    /// </summary>
    public bool Enabled { get; set; } = true;

    /// <summary>
    /// Gets or sets number of columns for subcategories (any positive number, 0 means use default)
    /// </summary>
    public int Columns { get; set; } = 4;

    /// <summary>
    /// Gets or sets the category banner picture identifier (Picture.Id)
    /// </summary>
    public int BannerPictureId { get; set; }

    /// <summary>
    /// Gets or sets the banner link URL (external or internal)
    /// </summary>
    public string? BannerLinkUrl { get; set; }

    /// <summary>
    /// Gets or sets the banner HTML content (supports basic formatting with embedded links)
    /// Format: HTML (e.g., <p>Text <a href="/category">link</a></p>)
    /// </summary>
    public string? BannerHtml { get; set; }
}
