// Stand-in for the vendor library obrovex.Albelio.Core: the settings every widget of the vendor has.
namespace obrovex.Albelio.Core
{
    public class BaseWidgetSettings
    {
        /// <summary>
        /// The widget zone the widget renders in
        /// </summary>
        public string WidgetZone { get; set; }

        public string CustomPublicView { get; set; }
    }
}
