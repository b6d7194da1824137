/*
 * Carries the Quick View configuration form: six settings fields with localized labels, plus the
 * store scope and the license status. The controller's POST copies back only the six settings
 * fields, and its GET fills the scope and license values.
 */
using Albelio.Web.Framework.Models;
using Albelio.Web.Framework.Mvc.ModelBinding;

namespace Albelio.Plugin.Widgets.QuickView.Models;

public record ConfigurationModel : BaseAlbelioModel
{
    public int ActiveStoreScopeConfiguration { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.QuickView.Fields.PurchaseCode")]
    public string PurchaseCode { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.QuickView.Fields.ButtonText")]
    public string ButtonText { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.QuickView.Fields.ShowShortDescription")]
    public bool ShowShortDescription { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.QuickView.Fields.ShowSku")]
    public bool ShowSku { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.QuickView.Fields.ShowAddToCart")]
    public bool ShowAddToCart { get; set; }

    [AlbelioResourceDisplayName("Plugins.Widgets.QuickView.Fields.ShowFullDetailsLink")]
    public bool ShowFullDetailsLink { get; set; }

    public bool LicenseIsValid { get; set; }

    public string LicenseError { get; set; }

    /// <summary>
    /// Null when the license service gives no expiry.
    /// </summary>
    public DateTime? LicenseExpiresUtc { get; set; }
}
