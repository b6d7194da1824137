/*
 * Builds the route table in priority order: ignored resources, then attribute routes, then routes
 * from the resolved IRoutePublisher, and finally the catch-all default. MVC uses the first route
 * that matches, so the default must stay last or it would take the custom URLs. Under the default
 * route, "/" maps to Home/Index.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Albelio.Core.Infrastructure;
using Albelio.Web.Framework.Mvc.Routes;
using Albelio.Web.Infrastructure.Installation;

namespace Albelio.Web
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("favicon.ico");
            // Requests for .axd handlers skip MVC routing and go straight to their handlers.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            //Enable attribute based routes
            routes.MapMvcAttributeRoutes();

            //register custom routes
            var routePublisher = EngineContext.Current.Resolve<IRoutePublisher>();
            routePublisher.RegisterRoutes(routes);

            ////all other pages
            routes.MapRoute(
                 name: "Default",
                 url: "{controller}/{action}/{id}",
                 defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional },
				 namespaces: new string[] { "Albelio.Web.Controllers" });
        }
    }
}
