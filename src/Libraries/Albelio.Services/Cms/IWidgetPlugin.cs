using System.Collections.Generic;
using System.Web.Routing;
using Albelio.Core.Plugins;

namespace Albelio.Services.Cms
{
    /// <summary>
    /// Provides an interface for creating widgets
    /// </summary>
    public partial interface IWidgetPlugin : IPlugin
    {
        /// <summary>
        /// Gets widget zones where this widget should be rendered
        /// </summary>
        IList<string> GetWidgetZones();

        /// <summary>
        /// Gets a route for plugin configuration
        /// </summary>
        void GetConfigurationRoute(out string actionName, out string controllerName, out RouteValueDictionary routeValues);

        /// <summary>
        /// Gets a route for displaying widget
        /// </summary>
        void GetDisplayWidgetRoute(string widgetZone, out string actionName, out string controllerName, out RouteValueDictionary routeValues);
    }
}
