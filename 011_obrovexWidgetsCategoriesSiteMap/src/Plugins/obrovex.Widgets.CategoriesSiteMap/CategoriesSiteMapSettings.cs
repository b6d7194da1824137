/*
 * Holds the per-store settings for the widget, adding a custom zone name to the inherited widget
 * settings.
 */
using obrovex.Albelio.Core;
using Albelio.Core.Configuration;

namespace obrovex.Albelio.Plugin.Widgets.CategoriesSiteMap
{
    public class CategoriesSiteMapSettings : BaseWidgetSettings, ISettings
    {
        public string CustomWidgetZone { get; set; }
    }
}
