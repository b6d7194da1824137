/*
 * Pairs a location id with its display name for one nutritionist location row.
 */
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    public class OnlineNutritionistLocationModel : BaseAlbelioEntityModel
    {
        public int LocationId { get; set; }
        public string LocationName { get; set; }
    }
}
