/*
 * Carries the plugin's settings form: a purchase code and an upload size limit, each with a
 * per-store override flag, read-only license status, and the fields used to compose and list
 * content pack entries for widget zones. The type is a record deriving from BaseAlbelioModel. Its
 * two lists start empty, so a view can enumerate them without null checks.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Albelio.Web.Framework.Mvc.ModelBinding;
using Albelio.Web.Framework.Models;

namespace Albelio.Plugin.Widgets.ContentPack.Models;

public record ConfigurationModel : BaseAlbelioModel
{
    #region Properties

    public int ActiveStoreScopeConfiguration { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.ContentPack.PurchaseCode")]
    public string PurchaseCode { get; set; }

    public bool PurchaseCode_OverrideForStore { get; set; }

    public bool PacksJson_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.ContentPack.MaxUploadSizeMB")]
    public int MaxUploadSizeMB { get; set; }

    public bool MaxUploadSizeMB_OverrideForStore { get; set; }

    public bool LicenseIsValid { get; set; }

    public string LicenseError { get; set; }

    public DateTime? LicenseExpiresUtc { get; set; }

    public string CurrentStoreUrl { get; set; }

    /// <summary>
    /// These draft entry fields mirror ContentPackItem, except ContentPath, which this model does
    /// not carry.
    /// </summary>
    public string NewTitle { get; set; }

    public string NewWidgetZone { get; set; }

    public bool NewFullScreen { get; set; }

    public int NewHeight { get; set; }

    public int NewWidth { get; set; }

    public int NewMarginTop { get; set; }

    public int NewMarginRight { get; set; }

    public int NewMarginBottom { get; set; }

    public int NewMarginLeft { get; set; }

    public IList<ContentPackItem> Packs { get; set; } = new List<ContentPackItem>();

    public IList<SelectListItem> AvailableWidgetZones { get; set; } = new List<SelectListItem>();

    #endregion
}
