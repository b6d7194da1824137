/*
 * One show-by record for grids and editing: public and system names, enabled and deleted flags,
 * and a display order. The creation time is kept as a DateTime rather than as preformatted text.
 */
using System;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    public class OnlineNutritionistShowByModel : BaseAlbelioEntityModel
    {
        /// <summary>
        /// Overridden so the inherited Id gets its own display name.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.ID")]
        public override int Id { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.PublicName")]
        public string PublicName { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.SystemName")]
        public string SystemName { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Enabled")]
        public bool Enabled { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Deleted")]
        public bool Deleted { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.DisplayOrder")]
        public int DisplayOrder { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.CreatedDate")]
        public DateTime CreatedDate { get; set; }
    }
}
