/*
 * Global action filter: while the request belongs to a punchout session, it replaces the checkout
 * page's Index action with the plug-in's checkout view, and otherwise lets every action run
 * normally.
 */
using System;
using System.Threading.Tasks;
using Albelio.Plugin.Misc.Punchout.Services;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace Albelio.Plugin.Misc.Punchout.Infrastructure
{
    /// <summary>
    /// Intercepts the checkout of a punchout session: the cart is posted back to the ERP instead
    /// </summary>
    public class PunchoutCheckoutFilter : IAsyncActionFilter
    {
        private readonly IPunchoutService _punchoutService;

        public PunchoutCheckoutFilter(IPunchoutService punchoutService)
        {
            _punchoutService = punchoutService;
        }

        public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
        {
            var values = context.RouteData.Values;
            // Route values are compared ignoring case. The session check is the last condition, so
            // it is awaited only for the Index action of a Checkout controller that derives from
            // Controller.
            if (string.Equals(values["controller"]?.ToString(), "Checkout", StringComparison.OrdinalIgnoreCase)
                && string.Equals(values["action"]?.ToString(), "Index", StringComparison.OrdinalIgnoreCase)
                && context.Controller is Controller controller
                && await _punchoutService.IsPunchoutSessionAsync(context.HttpContext))
            {
                var result = await _punchoutService.ProcessPunchoutCheckoutAsync(context.HttpContext);
                // Setting Result and returning without calling next() short-circuits the pipeline,
                // so the Checkout action itself never runs for a punchout session.
                context.Result = controller.View("~/Plugins/Misc.Punchout/Views/Checkout.cshtml", result);
                return;
            }

            await next();
        }
    }
}
