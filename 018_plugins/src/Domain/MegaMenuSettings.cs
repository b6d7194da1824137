using Albelio.Core.Configuration;
using Albelio.Plugin.Widgets.MegaMenu.Models.Public;

namespace Albelio.Plugin.Widgets.MegaMenu.Domain;

/// <summary>
/// MegaMenu plugin settings
/// </summary>
public class MegaMenuSettings : ISettings
{
    /// <summary>
    /// License code (trial or purchase)
    /// </summary>
    public string PurchaseCode { get; set; }

    /// <summary>
    /// Whether a trial license has been fetched
    /// </summary>
    public bool TrialIssued { get; set; }

    /// <summary>
    /// Widget zone the mega menu is rendered in
    /// </summary>
    public string WidgetZone { get; set; } = "header_after";

    /// <summary>
    /// Columns of a category panel when no per-category override is set
    /// </summary>
    public int DefaultColumns { get; set; } = 4;

    /// <summary>
    /// When true, every category item at any depth runs its own product count query.
    /// </summary>
    public bool ShowProductCount { get; set; }

    /// <summary>
    /// Adds up to 20 manufacturers to the panel of every root category, not once for the whole
    /// menu.
    /// </summary>
    public bool ShowManufacturers { get; set; } = true;

    /// <summary>
    /// Topics are narrowed by TopicsSelectedIds, and the panel is dropped when no topic remains.
    /// </summary>
    public bool ShowTopics { get; set; } = true;

    /// <summary>
    /// The panel is built only when FeaturedProductsCount is also above zero.
    /// </summary>
    public bool ShowFeaturedProducts { get; set; } = true;

    /// <summary>
    /// Cap per root category; 0 or below turns the featured panel off.
    /// </summary>
    public int FeaturedProductsCount { get; set; } = 4;

    /// <summary>
    /// Minutes the prepared menu is cached (0 = no cache)
    /// </summary>
    public int CacheTimeMinutes { get; set; } = 60;

    /// <summary>
    /// Blank or whitespace falls back to the localized "Plugins.Widgets.MegaMenu.Public.Topics"
    /// resource.
    /// </summary>
    public string TopicsSectionTitle { get; set; } = "";

    /// <summary>
    /// Comma-separated ids of the topics shown (empty = all)
    /// </summary>
    public string TopicsSelectedIds { get; set; } = "";

    /// <summary>
    /// Per-category overrides (JSON list of MegaMenuCategoryOverride)
    /// </summary>
    public string CategoryOverridesJson { get; set; } = "";

    /// <summary>
    /// Maximum depth levels to show subcategories in mega menu (0 = no subcategories, 1 = only direct children, 2 = two levels, etc.)
    /// </summary>
    public int MaxDepth { get; set; } = 1;

    /// <summary>
    /// Hide the standard top menu (categories, manufacturers, vendors) when the mega menu is shown
    /// </summary>
    public bool HideStandardTopMenu { get; set; } = false;

    /// <summary>
    /// Show product pictures in the mega menu
    /// </summary>
    public bool ShowPictures { get; set; } = false;

    /// <summary>
    /// Picture size for main categories (in pixels)
    /// </summary>
    public int RootPictureSize { get; set; } = 32;

    /// <summary>
    /// Picture size for subcategories (in pixels)
    /// </summary>
    public int SubPictureSize { get; set; } = 48;

    /// <summary>
    /// Featured product picture size (in pixels)
    /// </summary>
    public int FeaturedPictureSize { get; set; } = 96;

    /// <summary>
    /// Where the manufacturers section appears
    /// </summary>
    public MegaMenuSectionPlacement ManufacturersPlacement { get; set; } = MegaMenuSectionPlacement.RightColumn;

    /// <summary>
    /// Where the topics section appears
    /// </summary>
    public MegaMenuSectionPlacement TopicsPlacement { get; set; } = MegaMenuSectionPlacement.RightColumn;

    /// <summary>
    /// Where the main category banner appears
    /// </summary>
    public MegaMenuSectionPlacement BannerPlacement { get; set; } = MegaMenuSectionPlacement.RightColumn;

    /// <summary>
    /// Width of banner column in pixels (used when banner is in right column)
    /// </summary>
    public int BannerColumnWidth { get; set; } = 260;

    /// <summary>
    /// Where the featured products appear
    /// </summary>
    public MegaMenuSectionPlacement FeaturedProductsPlacement { get; set; } = MegaMenuSectionPlacement.BottomRow;

    /// <summary>
    /// Accent color (supports CSS color values like #4ab2f1)
    /// </summary>
    public string AccentColor { get; set; } = "#4ab2f1";

    /// <summary>
    /// Navigation line color (supports CSS color values like #eee)
    /// </summary>
    public string NavLineColor { get; set; } = "#eee";
}
