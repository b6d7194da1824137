/*
 * View model for the mega menu plugin's settings page. It carries the setting values, a boolean
 * beside each labeled setting, license status fields, and lists of select items for the page's
 * dropdowns. Display labels come from resource keys in the attributes. The constructor and a few
 * initializers give the lists and some strings starting values, so a new model has no null lists.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Albelio.Plugin.Widgets.MegaMenu.Domain;
using Albelio.Web.Framework.Models;
using Albelio.Web.Framework.Mvc.ModelBinding;

namespace Albelio.Plugin.Widgets.MegaMenu.Models;

/// <summary>
/// As a record, equality compares property values. The list properties are compared by reference,
/// so two models holding lists with equal contents are still unequal.
/// </summary>
public record ConfigurationModel : BaseAlbelioModel
{
    #region Ctor

    /// <summary>
    /// Five of the six list properties start empty here; TopicsSelectedIds gets its list from its
    /// own initializer. Any caller can still set these lists to null later through the public
    /// setters.
    /// </summary>
    public ConfigurationModel()
    {
        AvailableWidgetZones = new List<SelectListItem>();
        CategoryOverrides = new List<MegaMenuCategoryOverride>();
        AvailableCategories = new List<SelectListItem>();
        AvailablePlacements = new List<SelectListItem>();
        AvailableTopics = new List<SelectListItem>();
    }

    #endregion

    #region Properties

    public int ActiveStoreScopeConfiguration { get; set; }

    /// <summary>
    /// Each labeled setting from here on is followed by a boolean with the _OverrideForStore
    /// suffix. The two are linked only by their names, so adding a setting means adding both
    /// properties.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.PurchaseCode")]
    public string PurchaseCode { get; set; }
    public bool PurchaseCode_OverrideForStore { get; set; }

    /// <summary>
    /// These license fields have no display attributes. LicenseExpiresUtc is nullable, so a model
    /// without an expiry time leaves it null rather than holding a default date.
    /// </summary>
    public bool LicenseIsValid { get; set; }
    public string LicenseError { get; set; }
    public DateTime? LicenseExpiresUtc { get; set; }
    public string CurrentStoreUrl { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.WidgetZone")]
    public string WidgetZone { get; set; }
    public bool WidgetZone_OverrideForStore { get; set; }
    public IList<SelectListItem> AvailableWidgetZones { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.DefaultColumns")]
    public int DefaultColumns { get; set; }
    public bool DefaultColumns_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.MaxDepth")]
    public int MaxDepth { get; set; }
    public bool MaxDepth_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.ShowPictures")]
    public bool ShowPictures { get; set; }
    public bool ShowPictures_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.ShowProductCount")]
    public bool ShowProductCount { get; set; }
    public bool ShowProductCount_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.ShowManufacturers")]
    public bool ShowManufacturers { get; set; }
    public bool ShowManufacturers_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.ShowTopics")]
    public bool ShowTopics { get; set; }
    public bool ShowTopics_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.ShowFeaturedProducts")]
    public bool ShowFeaturedProducts { get; set; }
    public bool ShowFeaturedProducts_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.FeaturedProductsCount")]
    public int FeaturedProductsCount { get; set; }
    public bool FeaturedProductsCount_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.HideStandardTopMenu")]
    public bool HideStandardTopMenu { get; set; }
    public bool HideStandardTopMenu_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.RootPictureSize")]
    public int RootPictureSize { get; set; }
    public bool RootPictureSize_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.SubPictureSize")]
    public int SubPictureSize { get; set; }
    public bool SubPictureSize_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.FeaturedPictureSize")]
    public int FeaturedPictureSize { get; set; }
    public bool FeaturedPictureSize_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.BannerColumnWidth")]
    public int BannerColumnWidth { get; set; }
    public bool BannerColumnWidth_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.CacheTimeMinutes")]
    public int CacheTimeMinutes { get; set; }
    public bool CacheTimeMinutes_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.AccentColor")]
    public string AccentColor { get; set; } = "#4ab2f1";
    public bool AccentColor_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.NavLineColor")]
    public string NavLineColor { get; set; } = "#eee";
    public bool NavLineColor_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.ManufacturersPlacement")]
    public int ManufacturersPlacement { get; set; }
    public bool ManufacturersPlacement_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.TopicsPlacement")]
    public int TopicsPlacement { get; set; }
    public bool TopicsPlacement_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.TopicsSectionTitle")]
    public string TopicsSectionTitle { get; set; } = "";
    public bool TopicsSectionTitle_OverrideForStore { get; set; }
    public IList<SelectListItem> AvailableTopics { get; set; }
    /// <summary>
    /// Holds strings, the same type as SelectListItem.Value in AvailableTopics. It is initialized
    /// inline instead of in the constructor, which gives the same empty starting list.
    /// </summary>
    public IList<string> TopicsSelectedIds { get; set; } = new List<string>();

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.BannerPlacement")]
    public int BannerPlacement { get; set; }
    public bool BannerPlacement_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.MegaMenu.Fields.FeaturedProductsPlacement")]
    public int FeaturedProductsPlacement { get; set; }
    public bool FeaturedProductsPlacement_OverrideForStore { get; set; }
    /// <summary>
    /// The placement settings are ints, while SelectListItem.Value in this list is a string.
    /// </summary>
    public IList<SelectListItem> AvailablePlacements { get; set; }

    /// <summary>
    /// Holds MegaMenuCategoryOverride domain objects directly rather than select items, so this
    /// list carries whole records. AvailableCategories below supplies the category choices as
    /// select items.
    /// </summary>
    public IList<MegaMenuCategoryOverride> CategoryOverrides { get; set; }
    public IList<SelectListItem> AvailableCategories { get; set; }

    #endregion
}
