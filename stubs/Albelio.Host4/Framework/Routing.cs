// Stand-in for the later platform version: its URL helper and widget zones that the plug-ins call.
namespace Albelio.Web.Framework.Mvc.Routing
{
    public interface IAlbelioUrlHelper
    {
        /// <summary>
        /// The URL of a named route
        /// </summary>
        string RouteUrl(string routeName, object values = null, string protocol = null, string host = null, string fragment = null);
    }
}

namespace Albelio.Web.Framework.Infrastructure
{
    public static partial class PublicWidgetZones
    {
        public static string ProductBoxAddinfoAfter => "productbox_addinfo_after";
    }
}
