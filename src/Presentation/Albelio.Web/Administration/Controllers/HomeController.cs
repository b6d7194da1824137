using System.Web.Mvc;

namespace Albelio.Admin.Controllers
{
    /// <summary>
    /// The admin area's home page: the dashboard (the appointment statistics)
    /// </summary>
    public partial class HomeController : BaseAdminController
    {
        public virtual ActionResult Index()
        {
            return View();
        }
    }
}
