using System;
using System.Web.Helpers;
using System.Web.Mvc;

namespace Albelio.Web.Framework.Security
{
    /// <summary>
    /// Checks the anti-forgery token of a POST to an admin action, unless the action says to ignore it
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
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

            if (_ignore || !"POST".Equals(filterContext.HttpContext.Request.HttpMethod, StringComparison.InvariantCultureIgnoreCase))
                return;

            AntiForgery.Validate();
        }
    }
}
