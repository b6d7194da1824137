using System.Web.Mvc;
using Albelio.Core;
using Albelio.Services.Stores;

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
        /// Gets the store whose settings an admin page edits: 0, all stores (the program keeps no store scope
        /// chosen by the administrator)
        /// </summary>
        protected virtual int GetActiveStoreScopeConfiguration(IStoreService storeService, IWorkContext workContext)
        {
            return 0;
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
