/*
 * Row model for a topic in a custom campaign, with a checkbox state, an optional discount, and the
 * ids of the nutritionists linked to it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.CustomCampaign
{
    /// <summary>
    /// Represents a custom campaign for online nutritionist topics model
    /// </summary>
    public class OnlineNutritionistTopicModel : BaseAlbelioEntityModel
    {
        /// <summary>
        /// Starts with an empty id list, so callers can add ids without a null check.
        /// </summary>
        public OnlineNutritionistTopicModel()
        {
            OnlineNutritionistIds = new List<int>();
        }

        #region Properties

        public override int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Nullable, so a topic can be listed with no discount set.
        /// </summary>
        [UIHint("DecimalNullable")]
        public decimal? Discount { get; set; }

        public bool Checked { get; set; }

        public List<int> OnlineNutritionistIds { get; set; }

        #endregion
    }
}
