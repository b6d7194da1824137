/*
 * Carries a plug-in's names and the action, controller and route values of its configuration page
 * from PluginController.ConfigurePlugin to its view.
 */
using System.Web.Routing;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Plugins
{
    /// <summary>
    /// A plug-in and the route of its configuration
    /// </summary>
    public partial class PluginModel : BaseAlbelioModel
    {
        public string FriendlyName { get; set; }

        public string SystemName { get; set; }

        public string ConfigurationActionName { get; set; }

        public string ConfigurationControllerName { get; set; }

        public RouteValueDictionary ConfigurationRouteValues { get; set; }
    }
}
