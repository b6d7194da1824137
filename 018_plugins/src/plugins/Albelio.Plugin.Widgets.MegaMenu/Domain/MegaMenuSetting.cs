using Albelio.Core.Configuration;
using Albelio.Plugin.Widgets.MegaMenu.Models.Public;

namespace Albelio.Plugin.Widgets.MegaMenu.Domain;

/// <summary>
/// MegaMenu plugin settings
/// </summary>
public class MegaMenuSetting : ISettings
{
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
