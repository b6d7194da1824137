/*
 * Registers the plugin's three URLs, each mapped to the PaymentIxtaVel controller and limited to
 * its namespace, so a same-named controller elsewhere isn't picked.
 */
using System.Web.Mvc;
using System.Web.Routing;
using Albelio.Web.Framework.Mvc.Routes;

namespace Albelio.Plugin.Payments.IxtaVel
{
    public class RouteProvider : IRouteProvider
    {
        /// <summary>
        /// Register routes
        /// </summary>
        /// <param name="routes">Routes</param>
        public void RegisterRoutes(RouteCollection routes)
        {
            //configure
            routes.MapRoute("Plugin.Payments.IxtaVel.Configure",
                 "Plugins/PaymentIxtaVel/Configure",
                 new { controller = "PaymentIxtaVel", action = "Configure" },
                 new[] { "Albelio.Plugin.Payments.IxtaVel.Controllers" });

            //payment info
            routes.MapRoute("Plugin.Payments.IxtaVel.PaymentInfo",
                 "Plugins/PaymentIxtaVel/PaymentInfo",
                 new { controller = "PaymentIxtaVel", action = "PaymentInfo" },
                 new[] { "Albelio.Plugin.Payments.IxtaVel.Controllers" });

            // The return URL the processor sends to the gateway. The gateway posts its result
            // here, which reaches the controller's Return action.
            routes.MapRoute("Plugin.Payments.IxtaVel.Return",
                "Plugins/PaymentIxtaVel/Return",
                new { controller = "PaymentIxtaVel", action = "Return" },
                new[] { "Albelio.Plugin.Payments.IxtaVel.Controllers" });
        }
        /// <summary>
        /// Priority 0 sets the order of this provider's registration relative to other route
        /// providers.
        /// </summary>
        public int Priority
        {
            get
            {
                return 0;
            }
        }
    }

}
