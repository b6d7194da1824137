/*
 * Shared string constants: the view path format, the default zone used at install and as a
 * fallback, and the locale key for the heading.
 */
using obrovex.Albelio.Core;

namespace obrovex.Albelio.Plugin.Widgets.CategoriesSiteMap
{
    class Constants
    {
        public const string PLUGIN_VIEW_NAME_FORMAT = "~/Plugins/obrovex.Widgets.CategoriesSiteMap/Views/CategoriesSiteMap/{0}.cshtml";

        public const string DEFAULT_WIDGET_ZONE = "home_page_bottom";

        public const string WIDGET_HEADING_RESOURCE_NAME = "Plugins.Widgets.CategoriesSiteMap.Heading";
    }
}
