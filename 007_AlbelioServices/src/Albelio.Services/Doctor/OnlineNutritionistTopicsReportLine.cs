/*
 * A flat row of the nutritionists' topics report: one specialist and topic, with the number and
 * total cost of its appointments and how many distinct patients they had.
 */
namespace Albelio.Services.Doctor
{
    /// <summary>
    /// Represents a line of the topics report
    /// </summary>
    public partial class OnlineNutritionistTopicsReportLine
    {
        public string OnlineNutritionistName { get; set; }

        public string OnlineNutritionistEmail { get; set; }

        public string OnlineNutritionistTopicName { get; set; }

        public int AppointmentsNo { get; set; }

        public decimal AppointmentsTotalCost { get; set; }

        public int UniquePatients { get; set; }
    }
}
