using System.Collections.Generic;

namespace Albelio.Services.Cms
{
    /// <summary>
    /// Widget service interface
    /// </summary>
    public partial interface IWidgetService
    {
        /// <summary>
        /// Loads the installed widgets that render in a widget zone
        /// </summary>
        IList<IWidgetPlugin> LoadActiveWidgetsByWidgetZone(string widgetZone, int storeId = 0);
    }
}
