/*
 * Finds route providers by type discovery and builds each one with its parameterless constructor.
 * The providers then add routes to the shared collection in priority order.
 */
using System;
using System.Linq;
using System.Web.Routing;
using Albelio.Core.Infrastructure;

namespace Albelio.Web.Framework.Mvc.Routes
{
    /// <summary>
    /// Registers the routes of every IRouteProvider the type finder finds, highest priority first
    /// </summary>
    public class RoutePublisher : IRoutePublisher
    {
        protected readonly ITypeFinder typeFinder;

        public RoutePublisher(ITypeFinder typeFinder)
        {
            this.typeFinder = typeFinder;
        }

        public virtual void RegisterRoutes(RouteCollection routes)
        {
            // Routes match in the order they were added, so a provider of priority 10 adds its
            // routes before one of priority 0. OrderByDescending is stable, so equal priorities
            // keep the finder's order.
            var routeProviders = typeFinder.FindClassesOfType<IRouteProvider>()
                .Select(type => (IRouteProvider)Activator.CreateInstance(type))
                .OrderByDescending(rp => rp.Priority);
            foreach (var routeProvider in routeProviders)
                routeProvider.RegisterRoutes(routes);
        }
    }
}
