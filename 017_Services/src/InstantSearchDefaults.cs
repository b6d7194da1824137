/*
 * Holds string constants for the plugin: its system name, view component name, route names and
 * default widget zone, plus internal settings for trial-license HTTP calls.
 */
namespace Albelio.Plugin.Widgets.InstantSearch;

public static class InstantSearchDefaults
{
    public const string SystemName = "Widgets.InstantSearch";
    public const string ViewComponentName = "InstantSearch";

    public const string ConfigurationRouteName = "Plugin.Widgets.InstantSearch.Configure";
    public const string SearchRouteName = "Plugin.Widgets.InstantSearch.Search";

    public const string DefaultWidgetZone = "header_middle";
}

internal static class InstantSearchTrialDefaults
{
    public const string ApiUrl = "https://licensing.example/api/calculate-license/trial";
    public const string ApiSecret = "YOUR_API_SECRET";
    public const string HttpClientName = "InstantSearchTrial";
}
