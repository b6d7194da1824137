namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents a line of the top specialties report
    /// </summary>
    public partial class TopSpecialtiesLine
    {
        public int TopicId { get; set; }

        public int TotalQuantity { get; set; }

        public decimal TotalValue { get; set; }
    }
}
