using System.Web.Mvc;

namespace Albelio.Web.Controllers
{
    public partial class HomeController : BasePublicController
    {
        /// <summary>
        /// The home page ("/"): the widget zone home_page_top and the homepage blocks (slideshow of each picture
        /// position, activities, completed constructions, projects under construction)
        /// </summary>
        public virtual ActionResult Index()
        {
            return View();
        }
    }
}
