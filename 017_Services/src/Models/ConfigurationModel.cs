using Microsoft.AspNetCore.Mvc.Rendering;
using Albelio.Web.Framework.Models;
using Albelio.Web.Framework.Mvc.ModelBinding;
using System.ComponentModel.DataAnnotations;

namespace Albelio.Plugin.Widgets.InstantSearch.Models;

/// <summary>
/// As a record, equality compares every property by value, but the two SelectListItem lists compare
/// by reference. Two models with identical settings but separate list instances are therefore not
/// equal.
/// </summary>
public record ConfigurationModel : BaseAlbelioModel
{
    #region Properties

    /// <summary>
    /// Gets or sets the purchase code for the current item.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.PurchaseCode")]
    public string PurchaseCode { get; set; }
    /// <summary>
    /// Each *_OverrideForStore flag is tied to the setting above it only by its name prefix, so
    /// rename both together.
    /// </summary>
    public bool PurchaseCode_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the license associated with the current instance is valid.
    /// </summary>
    public bool LicenseIsValid { get; set; }

    /// <summary>
    /// Gets or sets the error message that provides details about the license validation failure, if it exists.
    /// </summary>
    /// <remarks>This property may be set when license validation fails.</remarks>
    public string LicenseError { get; set; }

    /// <summary>
    /// Gets or sets the UTC date and time when the license expires, or null if the license does not expire.
    /// </summary>
    public DateTime? LicenseExpiresUtc { get; set; }

    /// <summary>
    /// Gets or sets the URL of the current store.
    /// </summary>
    public string CurrentStoreUrl { get; set; }

    /// <summary>
    /// Gets or sets debug information about the license for the current item.
    /// </summary>
    public string LicenseDebugInfo { get; set; }

    /// <summary>
    /// Gets or sets the active store scope configuration.
    /// </summary>
    public int ActiveStoreScopeConfiguration { get; set; }

    /// <summary>
    /// Gets or sets the zone where the search widget is displayed.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.WidgetZone")]
    public string WidgetZone { get; set; } = "header_middle";
    /// <summary>
    /// The "header_middle" initializer applies only when binding leaves the property unset. With no
    /// Required attribute, a null or empty zone still passes validation.
    /// </summary>
    public bool WidgetZone_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets the list of widget zones available in the store.
    /// </summary>
    public IList<SelectListItem> AvailableWidgetZones { get; set; } = new List<SelectListItem>();



    /// <summary>
    /// Gets or sets the minimum number of characters required in a search query. Queries with fewer characters will not 
    /// trigger a search request.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.MinQueryLength")]
    [Range(1, 10)]
    public int MinQueryLength { get; set; } = 2;
    /// <summary>
    /// With the default of 2, a one-character query such as "a" sends no request. The range allows
    /// 1 but never 0.
    /// </summary>
    public bool MinQueryLength_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets the debounce time in milliseconds for a search query.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.DebounceMs")]
    [Range(50, 2000)]
    public int DebounceMs { get; set; } = 250;
    /// <summary>
    /// Bounded to 50–2000 ms. With the default of 250, typing must pause for a quarter second
    /// before a query fires.
    /// </summary>
    public bool DebounceMs_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets the maximum number of products to display per query.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.MaxProducts")]
    [Range(1, 20)]
    public int MaxProducts { get; set; } = 6;
    public bool MaxProducts_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets the maximum number of categories to display per query.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.MaxCategories")]
    [Range(0, 10)]
    public int MaxCategories { get; set; } = 4;
    /// <summary>
    /// Zero is allowed here and for manufacturers and topics, unlike MaxProducts whose minimum is
    /// 1. These groups can be reduced to nothing, while products cannot be set below one.
    /// </summary>
    public bool MaxCategories_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets the maximum number of manufacturers to display per query.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.MaxManufacturers")]
    [Range(0, 10)]
    public int MaxManufacturers { get; set; } = 3;
    public bool MaxManufacturers_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets the maximum number of topics to display per query.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.MaxTopics")]
    [Range(0, 10)]
    public int MaxTopics { get; set; } = 2;
    public bool MaxTopics_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the search should include product descriptions in the search criteria.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.SearchDescriptions")]
    public bool SearchDescriptions { get; set; } = true;
    public bool SearchDescriptions_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether product tags should be included in search queries.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.SearchProductTags")]
    public bool SearchProductTags { get; set; } = true;
    public bool SearchProductTags_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the search should include manufacturers in the search criteria.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.SearchManufacturers")]
    public bool SearchManufacturers { get; set; } = true;
    public bool SearchManufacturers_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the search should include topics.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.SearchTopics")]
    public bool SearchTopics { get; set; } = true;
    public bool SearchTopics_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the search scope feature is displayed for the item.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.ShowCategoryScope")]
    public bool ShowCategoryScope { get; set; } = true;
    public bool ShowCategoryScope_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether thumbnails are displayed.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.ShowThumbnails")]
    public bool ShowThumbnails { get; set; } = true;
    public bool ShowThumbnails_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets the size, in pixels, of the thumbnail image displayed for search widget.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.ThumbnailSize")]
    [Range(32, 256)]
    public int ThumbnailSize { get; set; } = 64;
    /// <summary>
    /// The Range check runs on this value by itself, so 32–256 px is enforced even when
    /// ShowThumbnails is false.
    /// </summary>
    public bool ThumbnailSize_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether prices are displayed.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.ShowPrice")]
    public bool ShowPrice { get; set; } = true;
    public bool ShowPrice_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets a value indicating what kind of alignment should be applied to the item.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.Alignment")]
    public int Alignment { get; set; } = 1;
    /// <summary>
    /// No Range attribute bounds this value, so any integer passes annotation validation.
    /// </summary>
    public bool Alignment_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets the list of available property alignments.
    /// </summary>
    public IList<SelectListItem> AvailableAlignments { get; set; } = new List<SelectListItem>();

    /// <summary>
    /// Gets or sets the top margin (in pixels) to apply to the element.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.MarginTop")]
    public int MarginTop { get; set; } = 12;
    /// <summary>
    /// None of the four margins carry a Range attribute, so negative or very large pixel values
    /// pass annotation validation. The defaults give 12 px top and bottom and 0 px left and right.
    /// </summary>
    public bool MarginTop_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets the right margin (in pixels) to apply to the element.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.MarginRight")]
    public int MarginRight { get; set; } = 0;
    public bool MarginRight_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets the bottom margin, in pixels, to apply to the element.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.MarginBottom")]
    public int MarginBottom { get; set; } = 12;
    public bool MarginBottom_OverrideForStore { get; set; }

    /// <summary>
    /// Gets or sets the left margin, in pixels, to apply to the element.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.InstantSearch.Fields.MarginLeft")]
    public int MarginLeft { get; set; } = 0;
    public bool MarginLeft_OverrideForStore { get; set; }

    #endregion
}
