namespace Albelio.Plugin.Widgets.ContentPack;

/// <summary>
/// Constants for the anonymous trial license used by a site with an empty license key.
/// </summary>
internal static class ContentPackTrialDefaults
{
    /// <summary>Trial license endpoint.</summary>
    public const string ApiUrl = "https://license.example/api/calculate-license/trial";

    /// <summary>Client secret sent with the trial-license request.</summary>
    public const string ApiSecret = "YOUR_API_SECRET";

    /// <summary>Named HttpClient used for the trial-license POST.</summary>
    public const string HttpClientName = "ContentPackTrial";
}
