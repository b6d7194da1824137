using System.Text.Json;

namespace Albelio.Plugin.Widgets.MegaMenu;

/// <summary>
/// Represents trial license constants
/// </summary>
internal static class MegaMenuTrialDefaults
{
    /// <summary>
    /// Gets the trial calculation API URL
    /// </summary>
    public const string ApiUrl = "https://license.example/api/calculate-license/trial";

    /// <summary>
    /// Gets the API secret
    /// </summary>
    public const string ApiSecret = "YOUR_API_SECRET";

    /// <summary>
    /// Gets the HTTP client name
    /// </summary>
    public const string HttpClientName = "MegaMenuTrial";
}
