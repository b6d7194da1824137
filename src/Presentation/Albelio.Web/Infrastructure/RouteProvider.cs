using System.Web.Mvc;
using System.Web.Routing;
using Albelio.Web.Framework.Mvc.Routes;

namespace Albelio.Web.Infrastructure
{
    /// <summary>
    /// Named routes of the public store
    /// </summary>
    public partial class RouteProvider : IRouteProvider
    {
        public void RegisterRoutes(RouteCollection routes)
        {
            routes.MapRoute("CheckoutCompleted",
                "checkout/completed/{orderId}",
                new { controller = "Checkout", action = "Completed", orderId = UrlParameter.Optional },
                new { orderId = @"\d+" },
                new[] { "Albelio.Web.Controllers" });

            //a look of a service (below the service's own route "ourservices/{seoname}", which takes every
            //"ourservices/..." path of two segments)
            routes.MapRoute("OurServicesLook",
                "ourservices/{projectseoname}/{seoname}",
                new { controller = "OurServices", action = "Look" },
                new[] { "Albelio.Web.Controllers" });
        }

        public int Priority => 0;
    }
}
