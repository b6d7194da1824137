/*
 * Filter form for the show-by list: an optional date range, public and system name text, and
 * enabled and deleted choices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    public class OnlineNutritionistShowByListModel : BaseAlbelioModel
    {
        public OnlineNutritionistShowByListModel()
        {
            // Both status lists start empty, so the dropdowns can render before options are added.
            AvailableDeleteStatuses = new List<SelectListItem>();
            AvailableEnabledStatuses = new List<SelectListItem>();
        }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.StartDate")]
        [UIHint("DateNullable")]
        public DateTime? StartDate { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.EndDate")]
        [UIHint("DateNullable")]
        public DateTime? EndDate { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.PublicName")]
        public string PublicName { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.SystemName")]
        public string SystemName { get; set; }

        /// <summary>
        /// Enabled and Deleted are ints here, while OnlineNutritionistShowByModel uses bools. Their
        /// values come from AvailableEnabledStatuses and AvailableDeleteStatuses.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Enabled")]
        public int Enabled { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Deleted")]
        public int Deleted { get; set; }

        public IList<SelectListItem> AvailableDeleteStatuses { get; set; }
        public IList<SelectListItem> AvailableEnabledStatuses { get; set; }
    }
}
