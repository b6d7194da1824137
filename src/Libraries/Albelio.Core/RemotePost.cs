/*
 * Builds the current response as an HTML page whose single form holds each added name/value pair
 * as a hidden input and submits itself to Url when the page loads. The browser, not the server,
 * sends the request to the remote address. Callers set Url, Method and FormName, call Add for each
 * field, then call Post last. Post clears anything already written to the response, marks the post
 * as done on the web helper and ends the response.
 */
using System.Collections.Specialized;
using System.Web;
using Albelio.Core.Infrastructure;

namespace Albelio.Core
{
    /// <summary>
    /// Answers the request with a page whose form posts the added values to a remote URL on load
    /// </summary>
    public partial class RemotePost
    {
        private readonly HttpContextBase _httpContext;
        private readonly IWebHelper _webHelper;
        /// <summary>
        /// Keeps the order in which fields were added. A name added twice keeps both values, and
        /// the indexer in Post returns them joined by commas in a single input.
        /// </summary>
        private readonly NameValueCollection _inputValues = new NameValueCollection();

        /// <summary>
        /// Resolves both dependencies from the engine container, for callers that are not built
        /// through dependency injection.
        /// </summary>
        public RemotePost()
            : this(EngineContext.Current.Resolve<HttpContextBase>(), EngineContext.Current.Resolve<IWebHelper>())
        {
        }

        public RemotePost(HttpContextBase httpContext, IWebHelper webHelper)
        {
            this._httpContext = httpContext;
            this._webHelper = webHelper;
            this.Url = "http://www.someurl.com";
            this.Method = "post";
            this.FormName = "formName";
        }

        public string Url { get; set; }

        public string Method { get; set; }

        public string FormName { get; set; }

        public void Add(string name, string value)
        {
            _inputValues.Add(name, value);
        }

        public void Post()
        {
            _httpContext.Response.Clear();
            _httpContext.Response.Write("<html><head>");
            // The onload script finds the form through document.{FormName}, so FormName must match
            // the form's name attribute and be usable as a script property name.
            _httpContext.Response.Write(string.Format("</head><body onload=\"document.{0}.submit()\">", FormName));
            _httpContext.Response.Write(string.Format("<form name=\"{0}\" method=\"{1}\" action=\"{2}\" >", FormName, Method, HttpUtility.HtmlAttributeEncode(Url)));
            foreach (string name in _inputValues.Keys)
                _httpContext.Response.Write(string.Format("<input name=\"{0}\" type=\"hidden\" value=\"{1}\">",
                    HttpUtility.HtmlEncode(name), HttpUtility.HtmlEncode(_inputValues[name])));
            _httpContext.Response.Write("</form>");
            _httpContext.Response.Write("</body></html>");
            //store a value indicating whether POST has been done
            _webHelper.IsPostBeingDone = true;
            // IsPostBeingDone is set before this call because End stops the request, and no code
            // after End runs.
            _httpContext.Response.End();
        }
    }
}
