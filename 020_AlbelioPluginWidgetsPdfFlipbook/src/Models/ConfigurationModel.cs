/*
 * Holds the settings page data for the PDF flipbook widget: single-book display fields, license
 * and status values, the list of configured FlipbookItem rows, and blank fields for adding another
 * row. Most display fields have a matching boolean named with _OverrideForStore. This record only
 * stores values and gives no behavior to those flags.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Albelio.Web.Framework.Models;
using Albelio.Web.Framework.Mvc.ModelBinding;

namespace Albelio.Plugin.Widgets.PdfFlipbook.Models;

/// <summary>
/// Represents a configuration model for one or many flipbook records.
/// </summary>
public record ConfigurationModel : BaseAlbelioModel
{
    /// <summary>
    /// Gives every list a non-null empty instance, so code reading the model can enumerate them
    /// without null checks. Property initializers run before this body, so NewFlipbookHeight and
    /// NewBackgroundColor get the same values twice.
    /// </summary>
    public ConfigurationModel()
    {
        SelectedWidgetZones = new List<string>();
        AvailableWidgetZones = new List<SelectListItem>();
        BackgroundColor = "#2c2c2c";
        Flipbooks = new List<FlipbookItem>();
        NewFlipbookHeight = 700;
        NewBackgroundColor = "#2c2c2c";
    }

    /// <summary>
    /// Store scope as a plain integer; nothing in this record reads it.
    /// </summary>
    public int ActiveStoreScopeConfiguration { get; set; }

    // --- Single-book fields (populated from selected flipbook) ---

    [AlbelioResourceDisplayName("Plugins.Widgets.PdfFlipbook.PdfFile")]
    public string PdfFileName { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.PdfFlipbook.TotalPages")]
    public int TotalPages { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.PdfFlipbook.FlipbookHeight")]
    public int FlipbookHeight { get; set; }
    public bool FlipbookHeight_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.PdfFlipbook.FlipbookWidth")]
    public int FlipbookWidth { get; set; }
    public bool FlipbookWidth_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.PdfFlipbook.FullPage")]
    public bool FullPage { get; set; }
    public bool FullPage_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.PdfFlipbook.WidgetZones")]
    public IList<string> SelectedWidgetZones { get; set; }
    public bool WidgetZones_OverrideForStore { get; set; }
    /// <summary>
    /// Holds the choices offered for widget zones, while SelectedWidgetZones holds the chosen
    /// values as strings.
    /// </summary>
    public IList<SelectListItem> AvailableWidgetZones { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.PdfFlipbook.BackgroundColor")]
    public string BackgroundColor { get; set; }
    public bool BackgroundColor_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.PdfFlipbook.PurchaseCode")]
    public string PurchaseCode { get; set; }
    public bool PurchaseCode_OverrideForStore { get; set; }

    // --- Status ---

    public bool LicenseIsValid { get; set; }
    public string LicenseError { get; set; }
    /// <summary>
    /// Nullable, so it can stay null when no expiry value is set.
    /// </summary>
    public DateTime? LicenseExpiresUtc { get; set; }
    public string CurrentStoreUrl { get; set; }
    public bool HasFlipbook { get; set; }
    public string StatusMessage { get; set; }

    // --- Multi-book list ---

    public bool FlipbooksJson_OverrideForStore { get; set; }

    /// <summary>
    /// All configured flipbooks
    /// </summary>
    public IList<FlipbookItem> Flipbooks { get; set; } = new List<FlipbookItem>();

    // --- New flipbook form fields (for adding a new row) ---

    [AlbelioResourceDisplayName("Plugins.Widgets.PdfFlipbook.WidgetZones")]
    public string NewWidgetZone { get; set; }

    /// <summary>
    /// Defaults to 700, the same as FlipbookItem.FlipbookHeight. NewFlipbookWidth below starts at
    /// 0, like FlipbookItem.FlipbookWidth.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Widgets.PdfFlipbook.FlipbookHeight")]
    public int NewFlipbookHeight { get; set; } = 700;

    [AlbelioResourceDisplayName("Plugins.Widgets.PdfFlipbook.FlipbookWidth")]
    public int NewFlipbookWidth { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.PdfFlipbook.FullPage")]
    public bool NewFullPage { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.PdfFlipbook.BackgroundColor")]
    public string NewBackgroundColor { get; set; } = "#2c2c2c";

    /// <summary>
    /// These four margins mirror the margin properties of FlipbookItem and start at 0.
    /// </summary>
    public int NewMarginTop { get; set; }
    public int NewMarginRight { get; set; }
    public int NewMarginBottom { get; set; }
    public int NewMarginLeft { get; set; }
}
