namespace Albelio.Web.Framework.Controllers
{
    public abstract partial class BaseController
    {
        /// <summary>
        /// Key of the selected tab name kept for the page that shows the tabs
        /// </summary>
        public const string SelectedTabNameKey = "albelio.selected-tab-name";

        /// <summary>
        /// Keeps the name of the selected tab (the given one, or the posted field "selected-tab-name") for the next request
        /// </summary>
        protected virtual void SaveSelectedTabName(string tabName = "", bool persistForTheNextRequest = true)
        {
            if (string.IsNullOrEmpty(tabName))
                tabName = Request.Form["selected-tab-name"];
            if (string.IsNullOrEmpty(tabName))
                return;
            if (persistForTheNextRequest)
                TempData[SelectedTabNameKey] = tabName;
            else
                ViewData[SelectedTabNameKey] = tabName;
        }
    }
}
