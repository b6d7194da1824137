using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;
using Albelio.Web.Framework.Mvc.Routing;

namespace Albelio.Plugin.Widgets.MegaMenu.Infrastructure;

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
        //configuration page
        endpointRouteBuilder.MapControllerRoute("Plugin.Widgets.MegaMenu.Configure", "Plugins/MegaMenu/Configure",
            new { controller = "MegaMenu", action = "Configure", area = "Admin" });
    }

    /// <summary>
    /// Gets a priority of route provider
    /// </summary>
    public int Priority => 0;
}
