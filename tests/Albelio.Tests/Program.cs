using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Albelio.Core;
using Albelio.Core.Infrastructure;
using Albelio.Stubs.Authentication;
using Albelio.Web;
using Albelio.Web.Infrastructure.Installation;
using Autofac;
using Autofac.Integration.Mvc;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Albelio.Tests
{
    /// <summary>
    /// The program as Global.asax starts it (engine, container, first-start data) over a fresh data folder
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Start runs on every BeginRequest; the lock lets only the first caller build the engine.
        /// </summary>
        private static readonly object Sync = new object();

        public static IEngine Start()
        {
            lock (Sync)
            {
                // The engine is built once per test run, so every test shares its data folder and
                // database. Tests tell their rows apart by distinct names.
                if (EngineContext.Current == null)
                {
                    // A new folder under the temp path for each run, named by a new GUID.
                    CommonHelper.BaseDirectory = Path.Combine(Path.GetTempPath(), "albelio-tests-" + Guid.NewGuid().ToString("N"));
                    // The plugins are copied before the engine starts, so they are in the new base
                    // directory's Plugins folder when it starts.
                    CopyPlugins();
                    var engine = MvcApplication.StartEngine();
                    // MVC and BeginRequest resolve through this Autofac resolver, which makes a
                    // request lifetime scope for each HttpContext.
                    DependencyResolver.SetResolver(new AutofacDependencyResolver(engine.ContainerManager.Container));
                    MvcApplication.RegisterModelValidation();
                    // The admin becomes the signed-in customer for every later request, until
                    // SignIn is called again.
                    SignIn(InstallationService.AdminEmail);
                    //outside a web host Mono reads configuration for the path of HttpContext.Current: the memory
                    //cache reads its own on first use, which is made here, with no stand-in request in place
                    engine.Resolve<Albelio.Core.Caching.ICacheManager>().IsSet("");
                }
                return EngineContext.Current;
            }
        }

        /// <summary>
        /// The plug-ins as the build puts them into the web program's Plugins folder
        /// </summary>
        private static void CopyPlugins()
        {
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test binaries to the folder that holds the solution. If there is
            // none, root becomes null and the next loop test throws.
            while (!System.IO.File.Exists(Path.Combine(root.FullName, "Albelio.sln")))
                root = root.Parent;
            var plugins = Path.Combine(root.FullName, "src", "Presentation", "Albelio.Web", "Plugins");
            foreach (var file in Directory.GetFiles(plugins, "*", SearchOption.AllDirectories))
            {
                // The path relative to Plugins keeps the subfolders. For example,
                // ".../Plugins/Payments.X/a.dll" becomes "Payments.X/a.dll"; the +1 drops the
                // separator.
                var target = Path.Combine(CommonHelper.MapPath("~/Plugins"), file.Substring(plugins.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                // Copy does not overwrite, so this can run only once per folder, which the fresh
                // base directory provides.
                System.IO.File.Copy(file, target);
            }
        }

        /// <summary>
        /// Begins a request: its lifetime scope is the one the program resolves from; disposing it ends the request
        /// </summary>
        public static ILifetimeScope BeginRequest(TextWriter output = null)
        {
            // Without an output writer, the response goes to TextWriter.Null.
            Start();
            //a request that writes its response to the given output is one of a worker request (which has server variables)
            HttpContext.Current = output == null
                ? new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(TextWriter.Null))
                : new HttpContext(new System.Web.Hosting.SimpleWorkerRequest("/", "", output));
            //the browser's session, kept from request to request
            System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, Session);
            // Taken after HttpContext.Current is set, because the resolver keeps the request scope
            // with the current context. A new context therefore gets a new scope.
            var scope = AutofacDependencyResolver.Current.RequestLifetimeScope;
            // Ending the scope clears the context, so nothing outside the using block sees a
            // finished request.
            scope.CurrentScopeEnding += (sender, args) => HttpContext.Current = null;
            return scope;
        }

        /// <summary>
        /// One session for the whole run, with a 20-minute timeout, cookies, InProc and not
        /// read-only.
        /// </summary>
        private static readonly System.Web.SessionState.HttpSessionStateContainer Session = new System.Web.SessionState.HttpSessionStateContainer(
            "tests", new System.Web.SessionState.SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
            HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false);

        public static void SignIn(string email)
        {
            StandInAuthenticationService.SignedInCustomerEmail = email;
        }

        /// <summary>
        /// A controller resolved from a request scope, with a request carrying the form fields and files
        /// </summary>
        public static T Controller<T>(ILifetimeScope scope, NameValueCollection form = null, params HttpPostedFileBase[] files) where T : Controller
        {
            var controller = scope.Resolve<T>();
            // The controller's request is a fake separate from HttpContext.Current. The form
            // reaches only the controller, while Session still comes from HttpContext.Current.
            var context = new FakeHttpContext(new FakeRequest(form ?? new NameValueCollection(), files));
            controller.ControllerContext = new ControllerContext(context, new RouteData(), controller);
            return controller;
        }

        /// <summary>
        /// With no field name, the file's key is "file" plus its index.
        /// </summary>
        public static HttpPostedFileBase File(string name, string contentType, byte[] content, string field = null) => new FakeFile(name, contentType, content, field);

        /// <summary>
        /// Runs code that reads configuration (a cookie made, EPPlus) without the stand-in request, whose path Mono's
        /// configuration cannot read; the request scope stays the one the code was resolved from
        /// </summary>
        public static T OutsideRequest<T>(Func<T> run)
        {
            // The context is restored even when run throws.
            var context = HttpContext.Current;
            HttpContext.Current = null;
            try { return run(); }
            finally { HttpContext.Current = context; }
        }

        /// <summary>
        /// Posts the form to an action as MVC does: the action is selected (verbs, submit buttons), the filters run and
        /// the parameters are bound from the form and the route (the models' validators running); the result is not executed
        /// </summary>
        public static ActionResult Post<T>(ILifetimeScope scope, string action, NameValueCollection form, object id = null,
            params HttpPostedFileBase[] files) where T : Controller
        {
            var controller = Controller<T>(scope, form, files);
            var routeData = controller.ControllerContext.RouteData;
            // For example, QuestionnaireAdministrationController gives
            // "QuestionnaireAdministration".
            routeData.Values["controller"] = typeof(T).Name.Replace("Controller", "");
            routeData.Values["action"] = action;
            // With no id, the route's id is an empty string.
            routeData.Values["id"] = id ?? "";
            var invoker = new ResultCapturingInvoker();
            // InvokeAction returns false when no action takes this name, verb and form.
            if (!invoker.InvokeAction(controller.ControllerContext, action))
                throw new InvalidOperationException("No action " + action + " takes this request.");
            return invoker.Result;
        }

        private class ResultCapturingInvoker : ControllerActionInvoker
        {
            public ActionResult Result { get; private set; }

            /// <summary>
            /// The result is only kept, never executed, so no view is rendered.
            /// </summary>
            protected override void InvokeActionResult(ControllerContext controllerContext, ActionResult actionResult) => Result = actionResult;

            /// <summary>
            /// The filters of the web host are left out: the anti-forgery token check (Mono's machine key, which makes and
            /// reads the token, needs the host's configuration) and the output cache
            /// </summary>
            protected override FilterInfo GetFilters(ControllerContext controllerContext, ActionDescriptor actionDescriptor)
            {
                var filters = base.GetFilters(controllerContext, actionDescriptor);
                // One filter object can appear in several lists; Distinct keeps it once before it
                // is rewrapped at action scope.
                return new FilterInfo(filters.ActionFilters.Cast<object>().Concat(filters.ResultFilters).Concat(filters.ExceptionFilters)
                    .Concat(filters.AuthorizationFilters).Distinct().Where(f => !(f is ValidateAntiForgeryTokenAttribute || f is OutputCacheAttribute))
                    .Select(f => new Filter(f, FilterScope.Action, null)));
            }
        }

        private class FakeHttpContext : HttpContextBase
        {
            private readonly HttpRequestBase _request;
            private readonly System.Collections.IDictionary _items = new Dictionary<object, object>();
            public FakeHttpContext(HttpRequestBase request) { _request = request; }
            public override HttpRequestBase Request => _request;
            public override HttpResponseBase Response { get; } = new FakeResponse();
            public override HttpServerUtilityBase Server { get; } = new FakeServer();
            public override System.Collections.IDictionary Items => _items;
            public override System.Security.Principal.IPrincipal User { get; set; } = StandInAuthenticationService.User;
            /// <summary>
            /// Read from HttpContext.Current, so this needs a request begun by BeginRequest.
            /// </summary>
            public override HttpSessionStateBase Session => new HttpSessionStateWrapper(HttpContext.Current.Session);
        }

        private class FakeRequest : HttpRequestBase
        {
            private readonly NameValueCollection _form;
            private readonly HttpFileCollectionBase _files;
            public FakeRequest(NameValueCollection form, HttpPostedFileBase[] files) { _form = form; _files = new FakeFiles(files); }
            public override NameValueCollection Form => _form;
            public override HttpFileCollectionBase Files => _files;
            /// <summary>
            /// Every request is a POST, so only actions that accept POST are selected.
            /// </summary>
            public override string HttpMethod => "POST";
            public override NameValueCollection QueryString { get; } = new NameValueCollection();
            public override NameValueCollection Headers { get; } = new NameValueCollection();
            public override string ContentType => "application/x-www-form-urlencoded";
            public override string RawUrl => "/";
            /// <summary>
            /// The unvalidated form is the same form, and ValidateInput checks nothing.
            /// </summary>
            public override UnvalidatedRequestValuesBase Unvalidated => new FakeUnvalidated(this);
            public override void ValidateInput() { }
        }

        private class FakeUnvalidated : UnvalidatedRequestValuesBase
        {
            private readonly HttpRequestBase _request;
            public FakeUnvalidated(HttpRequestBase request) { _request = request; }
            public override NameValueCollection Form => _request.Form;
            public override NameValueCollection QueryString => _request.QueryString;
        }

        /// <summary>
        /// A response that keeps what an action writes to it (OutputStream, Headers)
        /// </summary>
        private class FakeResponse : HttpResponseBase
        {
            public override HttpCookieCollection Cookies { get; } = new HttpCookieCollection();
            public override string ContentType { get; set; }
            public override NameValueCollection Headers { get; } = new NameValueCollection();
            public override Stream OutputStream { get; } = new MemoryStream();
            /// <summary>
            /// Clear empties what was written, and End does nothing, so code after End still runs.
            /// </summary>
            public override void Clear() => OutputStream.SetLength(0);
            /// <summary>
            /// Both replace an existing header's value rather than adding a second one.
            /// </summary>
            public override void AddHeader(string name, string value) => Headers[name] = value;
            public override void AppendHeader(string name, string value) => Headers[name] = value;
            public override void BinaryWrite(byte[] buffer) => OutputStream.Write(buffer, 0, buffer.Length);
            public override void End() { }
        }

        private class FakeServer : HttpServerUtilityBase
        {
            public override string MapPath(string path) => CommonHelper.MapPath(path);
        }

        private class FakeFiles : HttpFileCollectionBase
        {
            private readonly HttpPostedFileBase[] _files;
            public FakeFiles(HttpPostedFileBase[] files) { _files = files; }
            public override int Count => _files.Length;
            /// <summary>
            /// Every entry is cast to FakeFile, so only files made by File may be passed.
            /// </summary>
            public override string[] AllKeys => _files.Select((f, i) => ((FakeFile)f).Field ?? "file" + i).ToArray();
            /// <summary>
            /// The first file under that key, or null if there is none.
            /// </summary>
            public override HttpPostedFileBase this[string name] => Array.IndexOf(AllKeys, name) is var i && i >= 0 ? _files[i] : null;
            public override HttpPostedFileBase this[int index] => _files[index];
            public override System.Collections.IEnumerator GetEnumerator() => AllKeys.GetEnumerator();
        }

        private class FakeFile : HttpPostedFileBase
        {
            private readonly string _name, _contentType;
            private readonly byte[] _content;
            public FakeFile(string name, string contentType, byte[] content, string field) { _name = name; _contentType = contentType; _content = content; Field = field; }
            public string Field { get; }
            public override string FileName => _name;
            public override string ContentType => _contentType;
            public override int ContentLength => _content.Length;
            /// <summary>
            /// A new stream on each read, always starting at position zero.
            /// </summary>
            public override Stream InputStream => new MemoryStream(_content);
        }
    }
}
