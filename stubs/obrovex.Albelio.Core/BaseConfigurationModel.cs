// Stand-in for the vendor library obrovex.Albelio.Core: the configuration model every widget of the vendor has.
using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Web.Framework.Mvc;

namespace obrovex.Albelio.Core
{
    public class BaseConfigurationModel : BaseAlbelioModel
    {
        public int ActiveStoreScopeConfiguration { get; set; }

        public string WidgetZone { get; set; }

        public bool WidgetZone_OverrideForStore { get; set; }

        public IList<SelectListItem> AvailableWidgetZones { get; set; } = new List<SelectListItem>();
    }
}
