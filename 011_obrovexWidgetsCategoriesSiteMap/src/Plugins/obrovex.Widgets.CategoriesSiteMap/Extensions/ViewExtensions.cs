/*
 * Expands a bare view name into the plugin's full .cshtml view path, for example "PublicInfo" into
 * the path ending in PublicInfo.cshtml.
 */
namespace obrovex.Albelio.Plugin.Widgets.CategoriesSiteMap.Extensions
{
    public static class ViewExtensions
    {
        public static string GetPluginViewName(this string viewName)
        {
            return string.Format("~/Plugins/obrovex.Widgets.CategoriesSiteMap/Views/CategoriesSiteMap/{0}.cshtml", viewName);
        }
    }
}
