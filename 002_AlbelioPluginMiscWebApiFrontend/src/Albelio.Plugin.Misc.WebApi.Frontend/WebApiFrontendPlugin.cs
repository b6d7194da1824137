using Albelio.Services.Plugins;

namespace Albelio.Plugin.Misc.WebApi.Frontend;

/// <summary>
/// Represents the plugin (its admin menu entry is added by the event consumer)
/// </summary>
public class WebApiFrontendPlugin : BasePlugin
{
}
