/*
 * Declares how much a page needs HTTPS. As an authorization filter, it turns a plain-HTTP GET of a
 * page marked Yes into a permanent redirect to the same URL over HTTPS, but only when the current
 * store has SSL enabled.
 */
using System;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Infrastructure;

namespace Albelio.Web.Framework.Security
{
    public enum SslRequirement
    {
        Yes,
        No,
        NoMatter,
    }

    /// <summary>
    /// Sends a plain-HTTP GET to HTTPS where the page requires it and the store has SSL enabled
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class AlbelioHttpsRequirementAttribute : FilterAttribute, IAuthorizationFilter
    {
        public AlbelioHttpsRequirementAttribute(SslRequirement sslRequirement)
        {
            this.SslRequirement = sslRequirement;
        }

        public SslRequirement SslRequirement { get; set; }

        public virtual void OnAuthorization(AuthorizationContext filterContext)
        {
            var request = filterContext.HttpContext.Request;
            // No and NoMatter never redirect, and only an exact "GET" is moved; a request of any
            // other method passes through unchanged.
            if (SslRequirement != SslRequirement.Yes || request.IsSecureConnection || request.HttpMethod != "GET")
                return;

            var store = EngineContext.Current.Resolve<IStoreContext>().CurrentStore;
            // The redirect keeps the host and the path with its query (RawUrl) but not the port.
            // With no store, or with SSL off, the page is served over plain HTTP.
            if (store != null && store.SslEnabled)
                filterContext.Result = new RedirectResult("https://" + request.Url.Host + request.RawUrl, true);
        }
    }
}
