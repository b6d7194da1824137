using Albelio.Core.Configuration;

namespace Albelio.Plugin.Widgets.QuickView;

public class QuickViewSettings : ISettings
{
    /// <summary>
    /// License code (signed blob)
    /// </summary>
    public string PurchaseCode { get; set; }

    /// <summary>
    /// Whether a trial license has already been issued
    /// </summary>
    public bool TrialIssued { get; set; }

    /// <summary>
    /// Button text shown on product cards
    /// </summary>
    public string ButtonText { get; set; } = "Quick view";

    /// <summary>
    /// Display toggles all default to true, so a store that never saved these settings shows every
    /// element.
    /// </summary>
    public bool ShowShortDescription { get; set; } = true;
    public bool ShowSku { get; set; } = true;
    public bool ShowAddToCart { get; set; } = true;
    public bool ShowFullDetailsLink { get; set; } = true;
}
