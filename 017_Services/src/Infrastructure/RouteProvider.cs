/*
 * Maps two controller routes: the admin configuration page in the Admin area at
 * Admin/InstantSearch/Configure, and a public search endpoint at instant-search/search served by
 * the Search action of the InstantSearchPublic controller.
 */
using Microsoft.AspNetCore.Routing;
using Albelio.Web.Framework.Mvc.Routing;

namespace Albelio.Plugin.Widgets.InstantSearch.Infrastructure;

public class RouteProvider : IRouteProvider
{
    /// <summary>
    /// The public route sets no area, so it resolves outside the Admin area.
    /// </summary>
    public void RegisterRoutes(IEndpointRouteBuilder endpointRouteBuilder)
    {
        // Admin config page
        endpointRouteBuilder.MapControllerRoute(
            name: "Plugin.Widgets.InstantSearch.Configure",
            pattern: "Admin/InstantSearch/Configure",
            defaults: new { controller = "InstantSearch", action = "Configure", area = "Admin" });

        // Public search API
        endpointRouteBuilder.MapControllerRoute(
            name: "Plugin.Widgets.InstantSearch.Search",
            pattern: "instant-search/search",
            defaults: new { controller = "InstantSearchPublic", action = "Search" });
    }

    public int Priority => 0;
}
