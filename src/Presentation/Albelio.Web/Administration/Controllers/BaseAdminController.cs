using Albelio.Web.Framework.Controllers;

namespace Albelio.Admin.Controllers
{
    /// <summary>
    /// Base controller of the admin area: only customers with the "access admin area" permission come in
    /// </summary>
    [AdminAuthorize]
    public abstract partial class BaseAdminController : BaseController
    {
        /// <summary>
        /// Keeps the tab selected on an edit page (the form field "selected-tab-name" when no name is given)
        /// for the page that comes next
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
