/*
 * Registers six fixed URLs under Plugins/PaymentOmniKassa, each routed to one action of the
 * PaymentOmniKassa controller. Controller lookup is limited to this plugin's Controllers
 * namespace, so a same-named controller elsewhere cannot be picked. Only the Configure route is
 * tagged with the Admin area; the other routes carry no area token.
 */
using System.Web.Mvc;
using System.Web.Routing;
using Albelio.Web.Framework.Mvc.Routes;

namespace Albelio.Plugin.Payments.OmniKassa
{
    public class RouteProvider : IRouteProvider
    {
        public void RegisterRoutes(RouteCollection routes)
        {
            // The area data token makes MVC treat this action as part of the Admin area, which
            // affects how its views are found and how URLs to it are generated.
            routes.MapRoute("Plugin.Payments.OmniKassa.Configure",
                 "Plugins/PaymentOmniKassa/Configure",
                 new {controller = "PaymentOmniKassa", action = "Configure" },
                 new[] { "Albelio.Plugin.Payments.OmniKassa.Controllers" }
            ).DataTokens.Add("area", "Admin");

            // The URL pattern has no placeholders, so it matches only this exact path, and the
            // controller and action come solely from the defaults.
            routes.MapRoute("Plugin.Payments.OmniKassa.PaymentInfo",
                 "Plugins/PaymentOmniKassa/PaymentInfo",
                 new { controller = "PaymentOmniKassa", action = "PaymentInfo" },
                 new[] { "Albelio.Plugin.Payments.OmniKassa.Controllers" }
            );

            routes.MapRoute("Plugin.Payments.OmniKassa.OmniKassaReport",
                 "Plugins/PaymentOmniKassa/OmniKassaReport",
                 new { controller = "PaymentOmniKassa", action = "OmniKassaReport" },
                 new[] { "Albelio.Plugin.Payments.OmniKassa.Controllers" }
            );

            routes.MapRoute("Plugin.Payments.OmniKassa.OmniKassaReturn",
                 "Plugins/PaymentOmniKassa/OmniKassaReturn",
                 new { controller = "PaymentOmniKassa", action = "OmniKassaReturn" },
                 new[] { "Albelio.Plugin.Payments.OmniKassa.Controllers" }
            );

            routes.MapRoute("Plugin.Payments.OmniKassa.OmniKassaPayment",
                 "Plugins/PaymentOmniKassa/OmniKassaPayment",
                 new { controller = "PaymentOmniKassa", action = "OmniKassaPayment" },
                 new[] { "Albelio.Plugin.Payments.OmniKassa.Controllers" }
            );

            routes.MapRoute("Plugin.Payments.OmniKassa.EditPopup",
                 "Plugins/PaymentOmniKassa/EditPopup",
                 new { controller = "PaymentOmniKassa", action = "EditPopup" },
                 new[] { "Albelio.Plugin.Payments.OmniKassa.Controllers" }
            );
        }

        public int Priority
        {
            get
            {
                return 0;
            }
        }
    }
}
