/*
 * Filter form for the topic list: optional start and end dates, name and details text, and a
 * deleted-status choice whose options come from AvailableDeleteStatuses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    public class OnlineNutritionistTopicListModel : BaseAlbelioModel
    {
        public OnlineNutritionistTopicListModel()
        {
            AvailableDeleteStatuses = new List<SelectListItem>();
        }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.StartDate")]
        [UIHint("DateNullable")]
        public DateTime? StartDate { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.EndDate")]
        [UIHint("DateNullable")]
        public DateTime? EndDate { get; set; }

        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Name")]
        public string Name { get; set; }

        /// <summary>
        /// Details is labelled with the Description resource key, as it is on
        /// OnlineNutritionistTopicModel.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Description")]
        public string Details { get; set; }

        /// <summary>
        /// An int filter value, unlike the bool Deleted on the topic model.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionists.List.Deleted")]
        public int Deleted { get; set; }

        public IList<SelectListItem> AvailableDeleteStatuses { get; set; }
    }
}
