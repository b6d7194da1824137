// Stand-in for the later platform version: its version, MIME types, permission, widget, URL and filter types
// that the plug-ins InstantSearch, MegaMenu, CProductPDF and CategoryPDF call.
using Albelio.Core.Configuration;
using Albelio.Services.Security;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace Albelio.Core
{
    public static class AlbelioVersion
    {
        public const string CURRENT_VERSION = "4.90";
    }

    public static class MimeTypes
    {
        public const string ApplicationPdf = "application/pdf";
        public const string ImagePJpeg = "image/pjpeg";
    }
}

namespace Albelio.Services.Security
{
    public static partial class StandardPermissionProvider
    {
        public const string ManageWidgets = StandardPermission.Configuration.MANAGE_WIDGETS;
    }
}

namespace Albelio.Services.Messages
{
    //services the PDF plug-ins' controllers take in and never call (left over from a newsletter feature)
    public interface IEmailSender;

    public interface IEmailAccountService;

    public interface ITokenizer;

    public interface IMessageTokenProvider;

    public interface INewsLetterSubscriptionService;

    public interface ICampaignService;
}

namespace Albelio.Web.Framework.Infrastructure
{
    public static partial class PublicWidgetZones
    {
        public static string CategoryDetailsBeforeSubcategories => "categorydetails_before_subcategories";
    }
}

namespace Albelio.Web.Framework.Mvc.Routing
{
    public interface IAlbelioUrlHelper
    {
        string RouteUrl(string routeName, object values = null);

        Task<string> RouteGenericUrlAsync<TEntity>(object values = null) where TEntity : Albelio.Core.BaseEntity;

        Task<string> RouteTopicUrlAsync(string systemName);
    }
}

namespace Albelio.Web.Framework.Mvc.Filters
{
    /// <summary>
    /// Lets only customers with the permission run the action
    /// </summary>
    public sealed class CheckPermissionAttribute : TypeFilterAttribute
    {
        public CheckPermissionAttribute(string permissionSystemName) : base(typeof(CheckPermissionFilter))
        {
            Arguments = new object[] { permissionSystemName };
        }

        private class CheckPermissionFilter(string permissionSystemName, IPermissionService permissionService) : IAsyncAuthorizationFilter
        {
            public async Task OnAuthorizationAsync(AuthorizationFilterContext context)
            {
                if (!await permissionService.AuthorizeAsync(permissionSystemName))
                    context.Result = new StatusCodeResult(403);
            }
        }
    }

    /// <summary>
    /// Sets a bool action parameter to whether the posted form holds a field of the given name (which button was pressed)
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ParameterBasedOnFormNameAttribute(string formKeyName, string actionParameterName) : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context)
        {
            if (context.HttpContext.Request.HasFormContentType)
                context.ActionArguments[actionParameterName] = context.HttpContext.Request.Form.Keys
                    .Any(key => key.Equals(formKeyName, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}

namespace Albelio.Services.Configuration
{
    using System.Linq.Expressions;

    public partial interface ISettingService
    {
        Task<T> GetSettingByKeyAsync<T>(string key, T defaultValue = default, int storeId = 0, bool loadSharedValueIfNotFound = false);

        Task SaveSettingAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0, bool clearCache = true)
            where T : ISettings, new();
    }
}
