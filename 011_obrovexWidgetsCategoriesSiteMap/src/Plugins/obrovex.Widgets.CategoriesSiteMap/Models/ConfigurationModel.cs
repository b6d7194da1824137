/*
 * Admin form model for the custom widget zone, with a flag telling whether that value is
 * overridden for the selected store.
 */
using obrovex.Albelio.Core;
using Albelio.Web.Framework;
using System.Web.Mvc;

namespace obrovex.Albelio.Plugin.Widgets.CategoriesSiteMap.Models
{
    public class ConfigurationModel : BaseConfigurationModel
    {
        [AlbelioResourceDisplayName("obrovex.Plugins.Widgets.CustomWidgetZone")]
        public string CustomWidgetZone { get; set; }
        public bool CustomWidgetZone_OverrideForStore { get; set; }
    }
}
