using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;
using Albelio.Web.Framework.Mvc.Routing;

namespace Albelio.Plugin.Payments.SwissQrBill.Infrastructure
{
    /// <summary>
    /// Represents plugin route provider
    /// </summary>
    public class RouteProvider : IRouteProvider
    {
        /// <summary>
        /// Register routes
        /// </summary>
        /// <param name="endpointRouteBuilder">Route builder</param>
        public void RegisterRoutes(IEndpointRouteBuilder endpointRouteBuilder)
        {
            // Fixed path with no parameters; controller and action come only from the defaults, so
            // this exact path alone reaches the return action.
            endpointRouteBuilder.MapControllerRoute("Plugin.Payments.SwissQrBill.SwissQrBillReturn", "Plugins/PaymentSwissQrBill/SwissQrBillReturn",
                 new { controller = "PaymentSwissQrBill", action = "SwissQrBillReturn" });

            // The controller value omits the "Controller" suffix, as MVC route conventions expect.
            endpointRouteBuilder.MapControllerRoute("Plugin.Payments.SwissQrBill.CancelOrder", "Plugins/PaymentSwissQrBill/CancelOrder",
                 new { controller = "PaymentSwissQrBill", action = "CancelOrder" });
        }

        /// <summary>
        /// Gets a priority of route provider
        /// </summary>
        public int Priority => -1;
    }
}
