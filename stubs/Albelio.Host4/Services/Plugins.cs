// Stand-in for the later platform version: its plug-in descriptors and permission names that the plug-ins call.
namespace Albelio.Services.Plugins
{
    /// <summary>
    /// What the host knows of an installed plug-in: its system name is the name of its folder under Plugins/
    /// </summary>
    public partial class PluginDescriptor
    {
        public string SystemName { get; set; }
    }

    public interface IPluginService
    {
        /// <summary>
        /// The plug-in whose assembly holds the type
        /// </summary>
        IPlugin FindPluginByTypeInAssembly(Type typeInAssembly);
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
