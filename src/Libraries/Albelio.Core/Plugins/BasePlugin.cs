namespace Albelio.Core.Plugins
{
    /// <summary>
    /// Base plugin: installing and uninstalling it is kept in the list of installed plug-ins
    /// </summary>
    public abstract class BasePlugin : IPlugin
    {
        public virtual PluginDescriptor PluginDescriptor { get; set; }

        public virtual void Install()
        {
            PluginManager.MarkPluginAsInstalled(this.PluginDescriptor.SystemName);
        }

        public virtual void Uninstall()
        {
            PluginManager.MarkPluginAsUninstalled(this.PluginDescriptor.SystemName);
        }
    }
}
