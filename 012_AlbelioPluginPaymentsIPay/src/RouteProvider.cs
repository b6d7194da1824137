/*
 * Registers the plugin's three public endpoints on the PaymentIPay controller: the return handler,
 * the notification handler and an error page.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;
using Albelio.Web.Framework.Mvc.Routing;

namespace Albelio.Plugin.Payments.IPay
{
    public class RouteProvider : IRouteProvider
    {
        /// <summary>
        /// Register routes
        /// </summary>
        /// <param name="endpointRouteBuilder">Route builder</param>
        public void RegisterRoutes(IEndpointRouteBuilder endpointRouteBuilder)
        {
            // These two paths must match the return and notification URLs that PostProcessPayment
            // sends to the gateway.
            endpointRouteBuilder.MapControllerRoute("Plugin.Payments.IPay.RedirectResultHandler",
                 "Plugins/PaymentIPay/RedirectResultHandler/",
                 new { controller = "PaymentIPay", action = "RedirectResultHandler" });

            endpointRouteBuilder.MapControllerRoute("Plugin.Payments.IPay.NotificationResultHandler",
                 "Plugins/PaymentIPay/NotificationResultHandler/",
                  new { controller = "PaymentIPay", action = "NotificationResultHandler" });

             endpointRouteBuilder.MapControllerRoute("Plugin.Payments.IPay.PaymentError",
                    "Plugins/PaymentIPay/PaymentError/",
                     new { controller = "PaymentIPay", action = "PaymentError" });
        }

        /// <summary>
        /// Gets a priority
        /// </summary>
        public int Priority
        {
            get { return -1; }
        }
    }
}
