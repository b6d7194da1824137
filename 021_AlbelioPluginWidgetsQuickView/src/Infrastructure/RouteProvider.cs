/*
 * Maps the fixed URL Admin/WidgetsQuickView/Configure, under the route name
 * Plugin.Widgets.QuickView.Configure, to the Configure action of WidgetsQuickViewController in the
 * Admin area. Priority is 0.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;
using Albelio.Web.Framework.Mvc.Routing;

namespace Albelio.Plugin.Widgets.QuickView.Infrastructure;

public class RouteProvider : IRouteProvider
{
    public void RegisterRoutes(IEndpointRouteBuilder endpointRouteBuilder)
    {
        // Admin config page
        endpointRouteBuilder.MapControllerRoute(
            name: "Plugin.Widgets.QuickView.Configure",
            pattern: "Admin/WidgetsQuickView/Configure",
            defaults: new { controller = "WidgetsQuickView", action = "Configure", area = "Admin" });
    }

    public int Priority => 0;
}
