/*
 * Registers the three URLs the plugin serves: the admin configuration form, the checkout
 * payment-info step and the address the gateway posts back to. Each route is fixed to the
 * PaymentWelmeMex controller and searches only the plugin's controller namespace. A controller of
 * the same name in another namespace is therefore not picked.
 */
using System.Web.Mvc;
using System.Web.Routing;
using Albelio.Web.Framework.Mvc.Routes;

namespace Albelio.Plugin.Payments.WelmeMex
{
    public class RouteProvider : IRouteProvider
    {
        #region Methods

        /// <summary>
        /// The Return path must match the return_url that PostProcessPayment builds from the store
        /// location, or the gateway's post will not reach the controller.
        /// </summary>
        public void RegisterRoutes(RouteCollection routes)
        {
            //Configuration
            routes.MapRoute("Plugin.Payments.WelmeMex.Configure",
                 "Plugins/PaymentWelmeMex/Configure",
                 new { controller = "PaymentWelmeMex", action = "Configure" },
                 new[] { "Albelio.Plugin.Payments.WelmeMex.Controllers" }
            );

            //Payment info
            routes.MapRoute("Plugin.Payments.WelmeMex.PaymentInfo",
                 "Plugins/PaymentWelmeMex/PaymentInfo",
                 new { controller = "PaymentWelmeMex", action = "PaymentInfo" },
                 new[] { "Albelio.Plugin.Payments.WelmeMex.Controllers" }
            );

            //Return URL
            routes.MapRoute("Plugin.Payments.WelmeMex.Return",
                 "Plugins/PaymentWelmeMex/Return",
                 new { controller = "PaymentWelmeMex", action = "Return" },
                 new[] { "Albelio.Plugin.Payments.WelmeMex.Controllers" }
            );

        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a priority of route provider
        /// </summary>
        public int Priority
        {
            get { return 0; }
        }

        #endregion
    }
}
