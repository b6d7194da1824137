using System.Web.Mvc;

namespace Albelio.Web.Framework.Controllers
{
    public abstract partial class BaseController
    {
        /// <summary>
        /// Answer of an admin action the signed-in customer has no permission for
        /// </summary>
        protected virtual ActionResult AccessDeniedView()
        {
            return new HttpUnauthorizedResult();
        }

        /// <summary>
        /// Keeps the selected tab of an edit page (form field "selected-tab-name") for the next request
        /// </summary>
        protected virtual void SaveSelectedTabName(string tabName = "", bool persistForTheNextRequest = true)
        {
            if (string.IsNullOrEmpty(tabName))
                tabName = Request.Form["selected-tab-name"];
            if (string.IsNullOrEmpty(tabName))
                return;
            if (persistForTheNextRequest)
                TempData["albelio.selected-tab-name"] = tabName;
            else
                ViewData["albelio.selected-tab-name"] = tabName;
        }
    }
}
