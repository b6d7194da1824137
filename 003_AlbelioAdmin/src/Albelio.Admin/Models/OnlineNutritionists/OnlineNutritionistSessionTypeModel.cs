/*
 * Row and edit model for an online nutritionist session type: name, description, enabled and
 * deleted flags, and a creation date held as preformatted text.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    public class OnlineNutritionistSessionTypeModel : BaseAlbelioEntityModel
    {
        /// <summary>
        /// Overridden only so the inherited Id can carry its own display name.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.ID")]
        public override int Id { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Name")]
        public string Name { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Description")]
        public string Description { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Enabled")]
        public bool Enabled { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Deleted")]
        public bool Deleted { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionistSessions.List.CreatedDate")]
        public string CreatedDate { get; set; }
    }
}
