/*
 * Collects the display route of each active widget in one zone of the current store. It passes the
 * list to a partial view that renders them.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using System.Web.Routing;
using Albelio.Core;
using Albelio.Services.Cms;
using Albelio.Web.Models.Cms;

namespace Albelio.Web.Controllers
{
    public partial class WidgetController : BasePublicController
    {
        private readonly IWidgetService _widgetService;
        private readonly IStoreContext _storeContext;

        public WidgetController(IWidgetService widgetService, IStoreContext storeContext)
        {
            this._widgetService = widgetService;
            this._storeContext = storeContext;
        }

        /// <summary>
        /// Renders the widgets of a zone (Html.Widget in a view; also open at /Widget/WidgetsByZone?widgetZone=...)
        /// </summary>
        public virtual ActionResult WidgetsByZone(string widgetZone, object additionalData = null)
        {
            var model = new List<RenderWidgetModel>();
            foreach (var widget in _widgetService.LoadActiveWidgetsByWidgetZone(widgetZone, _storeContext.CurrentStore.Id))
            {
                // Each widget fills in its own action, controller and route values for the given
                // zone. The route values are then changed in place on the next line.
                widget.GetDisplayWidgetRoute(widgetZone, out var actionName, out var controllerName, out RouteValueDictionary routeValues);
                // additionalData is written into every widget's route values so it travels with
                // them. This replaces any additionalData value the widget set itself.
                routeValues["additionalData"] = additionalData;
                model.Add(new RenderWidgetModel { ActionName = actionName, ControllerName = controllerName, RouteValues = routeValues });
            }
            // A zone with no active widgets gives an empty list.
            return PartialView(model);
        }
    }
}
