/*
 * Filters the plug-in manager's descriptors by the type their plug-in class implements and, by
 * default, by installed state. Results are ordered by group, then by display order. Instances come
 * from each descriptor through the container.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Core.Plugins
{
    /// <summary>
    /// Finds the plug-ins the plug-in manager loaded, by the type they implement
    /// </summary>
    public class PluginFinder : IPluginFinder
    {
        public virtual IEnumerable<T> GetPlugins<T>(bool installedOnly = true) where T : class, IPlugin
        {
            // Deferred, so each enumeration resolves the instances again.
            return GetPluginDescriptors<T>(installedOnly).Select(p => p.Instance<T>());
        }

        public virtual IEnumerable<PluginDescriptor> GetPluginDescriptors<T>(bool installedOnly = true) where T : class, IPlugin
        {
            return PluginManager.ReferencedPlugins
                .Where(p => (!installedOnly || p.Installed) && typeof(T).IsAssignableFrom(p.PluginType))
                .OrderBy(p => p.Group).ThenBy(p => p.DisplayOrder)
                .ToList();
        }

        public virtual PluginDescriptor GetPluginDescriptorBySystemName<T>(string systemName, bool installedOnly = true) where T : class, IPlugin
        {
            // The name match ignores case; SingleOrDefault throws if two descriptors share the
            // name.
            return GetPluginDescriptors<T>(installedOnly)
                .SingleOrDefault(p => p.SystemName.Equals(systemName, StringComparison.InvariantCultureIgnoreCase));
        }

        public virtual bool AuthenticateStore(PluginDescriptor pluginDescriptor, int storeId)
        {
            if (pluginDescriptor == null)
                throw new ArgumentNullException(nameof(pluginDescriptor));

            //no validation required
            if (storeId == 0 || !pluginDescriptor.LimitedToStores.Any())
                return true;
            return pluginDescriptor.LimitedToStores.Contains(storeId);
        }
    }
}
