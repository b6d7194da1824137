// Stand-in for the vendor library obrovex.Albelio.Core: the base of the vendor's configuration controllers.
using System.Linq;
using System.Web.Mvc;
using Albelio.Web.Framework.Controllers;
using obrovex.Albelio.Core.Services;

namespace obrovex.Albelio.Core.Controllers
{
    public abstract class BasePluginAdminController : BasePluginController
    {
        private readonly IWidgetZonesService _widgetZonesService;

        protected BasePluginAdminController(IWidgetZonesService widgetZonesService)
        {
            _widgetZonesService = widgetZonesService;
        }

        /// <summary>
        /// Fills the widget zones a widget can be put in, the model's one selected
        /// </summary>
        protected void BindWidgetZonesData(BaseConfigurationModel model)
        {
            model.AvailableWidgetZones = _widgetZonesService.GetWidgetZones()
                .Select(zone => new SelectListItem { Text = zone, Value = zone, Selected = zone == model.WidgetZone })
                .ToList();
        }
    }
}
