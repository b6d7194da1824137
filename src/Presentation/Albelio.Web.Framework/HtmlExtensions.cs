using System.Web.Mvc;
using System.Web.Mvc.Html;

namespace Albelio.Web.Framework
{
    public static class HtmlExtensions
    {
        /// <summary>
        /// Renders the widgets of a widget zone (the child action Widget/WidgetsByZone of the public store)
        /// </summary>
        public static MvcHtmlString Widget(this HtmlHelper helper, string widgetZone, object additionalData = null)
        {
            return helper.Action("WidgetsByZone", "Widget", new { widgetZone = widgetZone, additionalData = additionalData, area = "" });
        }
    }
}
