using System;

namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents a topic assigned to a specialist
    /// </summary>
    public partial class OnlineNutritionistTopicMapping : BaseEntity
    {
        /// <summary>
        /// Assigns a topic to a specialist, with its own Enabled and Marked flags.
        /// </summary>
        public int OnlineNutritionistId { get; set; }

        public virtual OnlineNutritionist OnlineNutritionist { get; set; }

        /// <summary>
        /// Treatment courses point to this mapping row, not to the topic directly. A course
        /// therefore belongs to one specialist-topic pair.
        /// </summary>
        public int OnlineNutritionistTopicId { get; set; }

        public virtual OnlineNutritionistTopic OnlineNutritionistTopic { get; set; }

        public bool Enabled { get; set; }

        public bool Marked { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }
}
