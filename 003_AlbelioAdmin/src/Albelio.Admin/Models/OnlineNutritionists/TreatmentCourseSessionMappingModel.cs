/*
 * One row of a treatment course's session-type mapping: the session type id, name, system name,
 * enabled flag and a disabled-tooltip string.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    public class TreatmentCourseSessionMappingModel : BaseAlbelioEntityModel
    {
        public int SessionTypeId { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Name")]
        public string Name { get; set; }


        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Enabled")]
        public bool Enabled { get; set; }

        public string SystemName { get; set; }

        public string DisabledTooltip { get; set; }
    }
}
