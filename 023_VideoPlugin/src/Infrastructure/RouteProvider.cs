/*
 * Registers the video plugin's one route, the admin configuration page, served by the Configure
 * action of the WidgetsVideo controller in the Admin area.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;
using Albelio.Web.Framework.Mvc.Routing;

namespace Albelio.Plugin.Widgets.Video.Infrastructure;

public class RouteProvider : IRouteProvider
{
    public void RegisterRoutes(IEndpointRouteBuilder endpointRouteBuilder)
    {
        // Admin config page
        endpointRouteBuilder.MapControllerRoute(
            name: "Plugin.Widgets.Video.Configure",
            pattern: "Admin/WidgetsVideo/Configure",
            defaults: new { controller = "WidgetsVideo", action = "Configure", area = "Admin" });
    }

    public int Priority => 0;
}
