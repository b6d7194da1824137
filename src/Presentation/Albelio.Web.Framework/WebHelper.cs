/*
 * Answers questions about the current web request for callers that may also run with no request.
 * Each member reads HttpContext.Current afresh and falls back to a default when it is missing; the
 * store location falls back to the current store's configured URL.
 */
using System.Web;
using System.Web.Hosting;
using Albelio.Core;

namespace Albelio.Web.Framework
{
    /// <summary>
    /// Web helper
    /// </summary>
    public partial class WebHelper : IWebHelper
    {
        private const string IsPostBeingDoneKey = "albelio.IsPOSTBeingDone";

        private readonly IStoreContext _storeContext;

        public WebHelper(IStoreContext storeContext)
        {
            this._storeContext = storeContext;
        }

        private static HttpRequest Request
        {
            get
            {
                // Reading Request throws HttpException where the context holds no request, such as
                // during application start. That case counts as no request.
                try { return HttpContext.Current?.Request; }
                catch (HttpException) { return null; }
            }
        }

        public virtual string GetStoreLocation(bool useSsl)
        {
            var host = Request?.Url.Authority;
            var location = string.IsNullOrEmpty(host)
                ? _storeContext.CurrentStore.Url
                : (useSsl ? "https://" : "http://") + host + (HostingEnvironment.ApplicationVirtualPath ?? "/");
            return location.EndsWith("/") ? location : location + "/";
        }

        public virtual string MapPath(string path)
        {
            return CommonHelper.MapPath(path);
        }

        public virtual bool IsRequestBeingRedirected => HttpContext.Current?.Response.IsRequestBeingRedirected ?? false;

        public virtual bool IsPostBeingDone
        {
            get { return HttpContext.Current?.Items[IsPostBeingDoneKey] as bool? ?? false; }
            set { if (HttpContext.Current != null) HttpContext.Current.Items[IsPostBeingDoneKey] = value; }
        }
    }
}
