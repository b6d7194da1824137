using System;
using System.Web.Mvc;

namespace Albelio.Web.Framework.Security
{
    /// <summary>
    /// Checks the anti-forgery token of an admin area's POST (unless ignored): the form field and the cookie that
    /// the page's @Html.AntiForgeryToken() gave
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class AdminAntiForgeryAttribute : FilterAttribute, IAuthorizationFilter
    {
        private readonly bool _ignore;

        public AdminAntiForgeryAttribute(bool ignore = false)
        {
            this._ignore = ignore;
        }

        public virtual void OnAuthorization(AuthorizationContext filterContext)
        {
            if (filterContext == null)
                throw new ArgumentNullException(nameof(filterContext));

            if (_ignore || filterContext.IsChildAction
                || !string.Equals(filterContext.HttpContext.Request.HttpMethod, "POST", StringComparison.OrdinalIgnoreCase))
                return;

            new ValidateAntiForgeryTokenAttribute().OnAuthorization(filterContext);
        }
    }
}
