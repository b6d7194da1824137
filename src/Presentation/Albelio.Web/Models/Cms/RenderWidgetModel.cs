using System.Web.Routing;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Web.Models.Cms
{
    /// <summary>
    /// The route of a widget to render
    /// </summary>
    public partial class RenderWidgetModel : BaseAlbelioModel
    {
        public string ActionName { get; set; }

        public string ControllerName { get; set; }

        public RouteValueDictionary RouteValues { get; set; }
    }
}
