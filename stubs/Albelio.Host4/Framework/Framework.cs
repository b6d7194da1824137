// Stand-in for the later platform version: its web framework types that the plug-ins call.
using System.ComponentModel;
using Albelio.Services.Security;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace Albelio.Web.Framework
{
    public static class AreaNames
    {
        public const string ADMIN = "Admin";

        public const string Admin = ADMIN;
    }
}

namespace Albelio.Web.Framework.Controllers
{
    public abstract class BaseController : Controller
    {
        /// <summary>
        /// The answer to a signed-in customer who lacks the permission
        /// </summary>
        protected virtual IActionResult AccessDeniedView() => StatusCode(403, "Access denied.");
    }

    public abstract class BasePluginController : BaseController
    {
    }
}

namespace Albelio.Web.Framework.Mvc.Filters
{
    /// <summary>
    /// Lets only customers with the "access admin area" permission in
    /// </summary>
    public sealed class AuthorizeAdminAttribute : TypeFilterAttribute
    {
        public AuthorizeAdminAttribute() : base(typeof(AuthorizeAdminFilter))
        {
        }

        private class AuthorizeAdminFilter : IAsyncAuthorizationFilter
        {
            private readonly IPermissionService _permissionService;

            public AuthorizeAdminFilter(IPermissionService permissionService)
            {
                _permissionService = permissionService;
            }

            public async Task OnAuthorizationAsync(AuthorizationFilterContext context)
            {
                if (!await _permissionService.AuthorizeAsync("AccessAdminPanel"))
                    context.Result = new StatusCodeResult(403);
            }
        }
    }
}

namespace Albelio.Web.Framework.Components
{
    public abstract class AlbelioViewComponent : ViewComponent
    {
    }
}

namespace Albelio.Web.Framework.Models
{
    public partial record BaseAlbelioModel
    {
    }
}

namespace Albelio.Web.Framework.Mvc.ModelBinding
{
    /// <summary>
    /// Display name from a locale resource (shown as its key here)
    /// </summary>
    public sealed class AlbelioResourceDisplayNameAttribute : DisplayNameAttribute
    {
        public AlbelioResourceDisplayNameAttribute(string resourceKey) : base(resourceKey)
        {
            ResourceKey = resourceKey;
        }

        public string ResourceKey { get; }
    }
}

namespace Albelio.Web.Framework.Mvc.Routing
{
    using Microsoft.AspNetCore.Routing;

    public interface IRouteProvider
    {
        void RegisterRoutes(IEndpointRouteBuilder endpointRouteBuilder);

        int Priority { get; }
    }
}

namespace Albelio.Web.Framework.Infrastructure
{
    public static partial class PublicWidgetZones
    {
        public static string HomepageTop => "home_page_top";
        public static string HomepageBottom => "home_page_bottom";
        public static string ContentBefore => "content_before";
        public static string ContentAfter => "content_after";
        public static string ProductDetailsTop => "productdetails_top";
        public static string ProductDetailsAfterPictures => "productdetails_after_pictures";
        public static string ProductDetailsOverviewTop => "productdetails_overview_top";
        public static string ProductDetailsOverviewBottom => "productdetails_overview_bottom";
        public static string ProductDetailsEssentialTop => "productdetails_essential_top";
        public static string ProductDetailsEssentialBottom => "productdetails_essential_bottom";
        public static string ProductDetailsBeforeCollateral => "productdetails_before_collateral";
        public static string ProductDetailsBottom => "productdetails_bottom";
    }

    public static partial class AdminWidgetZones
    {
        public static string ProductDetailsBlock => "admin_product_details_block";
    }
}
