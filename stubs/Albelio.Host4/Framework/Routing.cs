// Stand-in for the later platform version: its widget zones that the plug-ins call.
namespace Albelio.Web.Framework.Infrastructure
{
    public static partial class PublicWidgetZones
    {
        public static string ProductBoxAddinfoAfter => "productbox_addinfo_after";
    }
}
