/*
 * Supplies its base consumer with two strings, the plugin system name and a menu system name, and
 * passes the plugin manager straight through.
 */
using Albelio.Services.Plugins;
using Albelio.Web.Framework.Events;

namespace Albelio.Plugin.Misc.WebApi.Frontend.Services;

/// <summary>
/// Represents plugin event consumer
/// </summary>
public class EventConsumer : BaseAdminMenuCreatedEventConsumer
{
    /// <summary>
    /// Adds no state of its own; only the base receives the manager.
    /// </summary>
    public EventConsumer(IPluginManager<IPlugin> pluginManager) : base(pluginManager)
    {
    }

    protected override string PluginSystemName => WebApiFrontendDefaults.SystemName;

    protected override string BeforeMenuSystemName => "Local plugins";
}
