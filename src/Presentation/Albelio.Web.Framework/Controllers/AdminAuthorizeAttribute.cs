/*
 * Guards admin controllers and actions. Before the action runs, the permission service is asked
 * whether the current customer holds the admin-panel permission, and a refusal ends the request
 * with a 401 answer.
 */
using System;
using System.Web.Mvc;
using Albelio.Core.Infrastructure;
using Albelio.Services.Security;

namespace Albelio.Web.Framework.Controllers
{
    /// <summary>
    /// Lets only customers with the "access admin area" permission in
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class AdminAuthorizeAttribute : FilterAttribute, IAuthorizationFilter
    {
        public virtual void OnAuthorization(AuthorizationContext filterContext)
        {
            if (filterContext == null)
                throw new ArgumentNullException(nameof(filterContext));

            var permissionService = EngineContext.Current.Resolve<IPermissionService>();
            // Setting Result keeps the action from running; for a permitted customer it stays
            // unset.
            if (!permissionService.Authorize(StandardPermissionProvider.AccessAdminPanel))
                filterContext.Result = new HttpUnauthorizedResult();
        }
    }
}
