/*
 * Maps two fixed URLs to the Punchout controller's SetupRequest and Login actions. The admin
 * Configure actions get no route here.
 */
using Albelio.Web.Framework.Mvc.Routing;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;

namespace Albelio.Plugin.Misc.Punchout.Infrastructure
{
    public class RouteProvider : IRouteProvider
    {
        public void RegisterRoutes(IEndpointRouteBuilder endpointRouteBuilder)
        {
            endpointRouteBuilder.MapControllerRoute("Plugin.Misc.Punchout.SetupRequest", "plugins/punchout/setuprequest",
                new { controller = "Punchout", action = "SetupRequest" });

            endpointRouteBuilder.MapControllerRoute("Plugin.Misc.Punchout.Login", "plugins/punchout/login",
                new { controller = "Punchout", action = "Login" });
        }

        public int Priority => 0;
    }
}
