namespace Albelio.Plugin.Misc.WebApi.Frontend;

/// <summary>
/// Represents plugin constants
/// </summary>
public class WebApiFrontendDefaults
{
    /// <summary>
    /// Gets the plugin system name
    /// </summary>
    public static string SystemName => "Misc.WebApi.Frontend";
}
