using System.Web.Routing;

namespace Albelio.Web.Framework.Mvc.Routes
{
    /// <summary>
    /// Registers the routes of a part or plug-in
    /// </summary>
    public interface IRouteProvider
    {
        void RegisterRoutes(RouteCollection routes);

        int Priority { get; }
    }
}
