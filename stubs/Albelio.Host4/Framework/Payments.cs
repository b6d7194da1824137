// Stand-in for the later platform version: its web framework types of payments that the plug-ins call.
using System.Net;
using System.Text;
using Albelio.Web.Framework.Controllers;
using Microsoft.AspNetCore.Http;

namespace Albelio.Web.Framework
{
    /// <summary>
    /// Answers the request with a form that the browser posts at once to another site (a payment gateway)
    /// </summary>
    public partial class RemotePost
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public RemotePost() : this(new HttpContextAccessor())
        {
        }

        public RemotePost(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        public string Url { get; set; }

        public string Method { get; set; } = "post";

        public string FormName { get; set; } = "formName";

        public Dictionary<string, string> Params { get; } = new();

        public void Post()
        {
            var html = new StringBuilder();
            html.Append($"<html><head></head><body onload=\"document.{FormName}.submit()\">");
            html.Append($"<form name=\"{FormName}\" method=\"{Method}\" action=\"{WebUtility.HtmlEncode(Url)}\">");
            foreach (var (name, value) in Params)
                html.Append($"<input type=\"hidden\" name=\"{WebUtility.HtmlEncode(name)}\" value=\"{WebUtility.HtmlEncode(value)}\">");
            html.Append("</form></body></html>");

            var response = _httpContextAccessor.HttpContext.Response;
            response.ContentType = "text/html; charset=utf-8";
            response.WriteAsync(html.ToString()).GetAwaiter().GetResult();
        }
    }
}

namespace Albelio.Web.Framework.Controllers
{
    public abstract class BasePaymentController : BasePluginController
    {
    }
}
