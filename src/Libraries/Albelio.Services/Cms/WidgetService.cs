/*
 * Lists the installed plug-ins that implement IWidgetPlugin and name the given widget zone among
 * their zones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Plugins;

namespace Albelio.Services.Cms
{
    /// <summary>
    /// Widget service: the widgets are the installed IWidgetPlugin plug-ins
    /// </summary>
    public partial class WidgetService : IWidgetService
    {
        private readonly IPluginFinder _pluginFinder;

        public WidgetService(IPluginFinder pluginFinder)
        {
            this._pluginFinder = pluginFinder;
        }

        public virtual IList<IWidgetPlugin> LoadActiveWidgetsByWidgetZone(string widgetZone, int storeId = 0)
        {
            // A null or blank zone returns an empty list without loading any plug-ins.
            if (string.IsNullOrWhiteSpace(widgetZone))
                return new List<IWidgetPlugin>();

            // Zone names are compared ignoring case, so "Home_Top" matches "home_top".
            return _pluginFinder.GetPlugins<IWidgetPlugin>()
                .Where(w => w.GetWidgetZones().Contains(widgetZone, StringComparer.InvariantCultureIgnoreCase))
                .ToList();
        }
    }
}
