/*
 * A join row linking one specialist to one location. It appears in both
 * OnlineNutritionist.OnlineNutritionistLocationMapping and Location.OnlineNutritionistLocations.
 */
namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents a location of a specialist
    /// </summary>
    public partial class OnlineNutritionistLocation : BaseEntity
    {
        public int OnlineNutritionistId { get; set; }

        public virtual OnlineNutritionist OnlineNutritionist { get; set; }

        public int LocationId { get; set; }

        public virtual Location Location { get; set; }
    }
}
