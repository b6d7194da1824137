using System.Web.Routing;

namespace Albelio.Web.Framework.Mvc.Routes
{
    /// <summary>
    /// Registers the routes of every route provider
    /// </summary>
    public interface IRoutePublisher
    {
        void RegisterRoutes(RouteCollection routes);
    }
}
