/*
 * Registers the Admin area's one route, Admin/{controller}/{action}/{id}, defaulting to Home/Index
 * and looking up controllers in the Albelio.Admin.Controllers namespace.
 */
using System.Web.Mvc;

namespace Albelio.Admin
{
    public class AdminAreaRegistration : AreaRegistration
    {
        public override string AreaName => "Admin";

        public override void RegisterArea(AreaRegistrationContext context)
        {
            context.MapRoute(
                "Admin_default",
                "Admin/{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", area = "Admin", id = "" },
                new[] { "Albelio.Admin.Controllers" }
            );
        }
    }
}
