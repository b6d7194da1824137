// Stand-in for the vendor library obrovex.Albelio.Core: the widget zones a widget of the vendor can be put in.
using System.Collections.Generic;

namespace obrovex.Albelio.Core.Services
{
    public interface IWidgetZonesService
    {
        IList<string> GetWidgetZones();
    }

    /// <summary>
    /// The zones the program's pages render ("home_page_top") and the site map's default one; any other is a custom zone
    /// </summary>
    public class WidgetZonesService : IWidgetZonesService
    {
        public IList<string> GetWidgetZones()
        {
            return new List<string> { "home_page_top", "home_page_bottom" };
        }
    }
}
