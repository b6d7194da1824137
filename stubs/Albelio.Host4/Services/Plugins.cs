// Stand-in for the later platform version: plug-in descriptors and look-ups, permission names, events and the
// admin menu that the plug-ins call.
using Albelio.Core.Domain.Customers;

namespace Albelio.Services.Plugins
{
    /// <summary>
    /// What the plug-in's plugin.json says of it, and whether it is installed
    /// </summary>
    public partial class PluginDescriptor
    {
        public string SystemName { get; set; }

        public string FriendlyName { get; set; }

        public string Group { get; set; }

        public bool Installed { get; set; }
    }

    public interface IPluginService
    {
        /// <summary>
        /// The installed plug-in whose assembly holds the type
        /// </summary>
        IPlugin FindPluginByTypeInAssembly(Type typeInAssembly);
    }

    public interface IPluginManager<TPlugin> where TPlugin : class, IPlugin
    {
        /// <summary>
        /// The installed plug-in of the system name, or null
        /// </summary>
        Task<TPlugin> LoadPluginBySystemNameAsync(string systemName, Customer customer = null, int storeId = 0);
    }
}

namespace Albelio.Services.Security
{
    public partial class StandardPermission
    {
        public partial class Configuration
        {
            public const string MANAGE_WIDGETS = "Configuration.ManageWidgets";
        }
    }
}

namespace Albelio.Services.Events
{
    public interface IConsumer<T>
    {
        Task HandleEventAsync(T eventMessage);
    }

    public interface IEventPublisher
    {
        Task PublishAsync<TEvent>(TEvent @event);
    }
}

namespace Albelio.Web.Framework.Menu
{
    public partial class AdminMenuItem
    {
        public string SystemName { get; set; }

        public string Title { get; set; }

        public string Url { get; set; }

        public string IconClass { get; set; }

        public bool Visible { get; set; } = true;

        public IList<AdminMenuItem> ChildNodes { get; set; } = new List<AdminMenuItem>();

        /// <summary>
        /// Inserts the item before the item of the system name, in that item's parent (searched in the whole tree)
        /// </summary>
        public bool InsertBefore(string systemName, AdminMenuItem menuItem)
        {
            var index = ChildNodes.ToList().FindIndex(n => n.SystemName == systemName);
            if (index >= 0)
            {
                ChildNodes.Insert(index, menuItem);
                return true;
            }
            return ChildNodes.Any(n => n.InsertBefore(systemName, menuItem));
        }
    }
}

namespace Albelio.Web.Framework.Events
{
    using Albelio.Services.Events;
    using Albelio.Services.Plugins;
    using Albelio.Web.Framework.Menu;

    /// <summary>
    /// Published when the admin menu is built, before it is shown
    /// </summary>
    public partial class AdminMenuCreatedEvent
    {
        public AdminMenuCreatedEvent(AdminMenuItem rootMenuItem)
        {
            RootMenuItem = rootMenuItem;
        }

        public AdminMenuItem RootMenuItem { get; }
    }

    /// <summary>
    /// Adds a plug-in's entry (its friendly name and configuration page) to the admin menu, before the named item
    /// </summary>
    public abstract class BaseAdminMenuCreatedEventConsumer : IConsumer<AdminMenuCreatedEvent>
    {
        private readonly IPluginManager<IPlugin> _pluginManager;

        protected BaseAdminMenuCreatedEventConsumer(IPluginManager<IPlugin> pluginManager)
        {
            _pluginManager = pluginManager;
        }

        protected abstract string PluginSystemName { get; }

        protected virtual string BeforeMenuSystemName => null;

        public async Task HandleEventAsync(AdminMenuCreatedEvent eventMessage)
        {
            var plugin = await _pluginManager.LoadPluginBySystemNameAsync(PluginSystemName);
            if (plugin == null)
                return;

            var menuItem = new AdminMenuItem
            {
                SystemName = plugin.PluginDescriptor.SystemName,
                Title = plugin.PluginDescriptor.FriendlyName,
                Url = plugin.GetConfigurationPageUrl(),
                IconClass = "far fa-dot-circle"
            };
            if (string.IsNullOrEmpty(BeforeMenuSystemName) || !eventMessage.RootMenuItem.InsertBefore(BeforeMenuSystemName, menuItem))
                eventMessage.RootMenuItem.ChildNodes.Add(menuItem);
        }
    }
}
