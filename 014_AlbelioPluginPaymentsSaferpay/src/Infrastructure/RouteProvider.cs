/*
 * Maps two fixed URLs under Plugins/PaymentSaferpay, one for the return step and one for order
 * cancellation, onto actions of the PaymentSaferpay controller.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;
using Albelio.Web.Framework.Mvc.Routing;

namespace Albelio.Plugin.Payments.Saferpay.Infrastructure
{
    public class RouteProvider : IRouteProvider
    {
        public void RegisterRoutes(IEndpointRouteBuilder endpointRouteBuilder)
        {
            // Route names must stay unique across the application, and neither pattern has route
            // parameters, so each matches exactly one path.
            endpointRouteBuilder.MapControllerRoute("Plugin.Payments.Saferpay.SaferpayReturn",
                "Plugins/PaymentSaferpay/SaferpayReturn",
                new { controller = "PaymentSaferpay", action = "SaferpayReturn" });

            endpointRouteBuilder.MapControllerRoute("Plugin.Payments.Saferpay.CancelOrder",
                "Plugins/PaymentSaferpay/CancelOrder",
                new { controller = "PaymentSaferpay", action = "CancelOrder" });
        }

        public int Priority => -1;
    }
}
