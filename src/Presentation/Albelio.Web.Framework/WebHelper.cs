using System.Web;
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
                try { return HttpContext.Current?.Request; }
                catch (HttpException) { return null; }
            }
        }

        public virtual string GetStoreLocation(bool useSsl)
        {
            var host = Request?.ServerVariables["HTTP_HOST"];
            var location = string.IsNullOrEmpty(host)
                ? _storeContext.CurrentStore.Url
                : (useSsl ? "https://" : "http://") + host + Request.ApplicationPath;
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
