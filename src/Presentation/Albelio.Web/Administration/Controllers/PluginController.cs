/*
 * Shows a plug-in's configuration page. It finds the plug-in by system name and asks it for the
 * action, controller and route values of its own configuration page. It then hands these to the
 * view in a PluginModel for rendering.
 */
using System.Web.Mvc;
using System.Web.Routing;
using Albelio.Admin.Models.Plugins;
using Albelio.Core.Plugins;
using Albelio.Services.Cms;
using Albelio.Services.Payments;

namespace Albelio.Admin.Controllers
{
    /// <summary>
    /// The configuration page of a plug-in: renders the configuration route the plug-in gives
    /// </summary>
    public partial class PluginController : BaseAdminController
    {
        private readonly IPluginFinder _pluginFinder;

        public PluginController(IPluginFinder pluginFinder)
        {
            this._pluginFinder = pluginFinder;
        }

        public virtual ActionResult ConfigurePlugin(string systemName)
        {
            var descriptor = _pluginFinder.GetPluginDescriptorBySystemName<IPlugin>(systemName);
            // A null descriptor, meaning no plug-in has that system name, answers 404.
            if (descriptor == null)
                return HttpNotFound();

            string actionName, controllerName;
            RouteValueDictionary routeValues;
            var plugin = descriptor.Instance();
            // Only payment methods and widget plug-ins give a configuration route here. Any other
            // plug-in type answers 404, so another configurable plug-in type needs its own branch.
            if (plugin is IPaymentMethod paymentMethod)
                paymentMethod.GetConfigurationRoute(out actionName, out controllerName, out routeValues);
            else if (plugin is IWidgetPlugin widget)
                widget.GetConfigurationRoute(out actionName, out controllerName, out routeValues);
            else
                return HttpNotFound();

            return View(new PluginModel
            {
                FriendlyName = descriptor.FriendlyName,
                SystemName = descriptor.SystemName,
                ConfigurationActionName = actionName,
                ConfigurationControllerName = controllerName,
                ConfigurationRouteValues = routeValues
            });
        }
    }
}
