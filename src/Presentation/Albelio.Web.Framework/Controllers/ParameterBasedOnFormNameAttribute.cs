using System.Web.Mvc;

namespace Albelio.Web.Framework.Controllers
{
    /// <summary>
    /// Sets an action parameter to whether the posted form holds a field of the given name
    /// (e.g. which submit button was pressed)
    /// </summary>
    public class ParameterBasedOnFormNameAttribute : FilterAttribute, IActionFilter
    {
        private readonly string _name;
        private readonly string _actionParameterName;

        public ParameterBasedOnFormNameAttribute(string name, string actionParameterName)
        {
            this._name = name;
            this._actionParameterName = actionParameterName;
        }

        public void OnActionExecuting(ActionExecutingContext filterContext)
        {
            filterContext.ActionParameters[_actionParameterName] = filterContext.HttpContext.Request.Form[_name] != null;
        }

        public void OnActionExecuted(ActionExecutedContext filterContext)
        {
        }
    }
}
