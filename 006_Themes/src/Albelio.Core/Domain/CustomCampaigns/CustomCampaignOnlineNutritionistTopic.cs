/*
 * Links a campaign to one specialist topic, with that topic's own discount, a flag for whether it
 * covers all of the topic's specialists, a deleted flag, and creation and last-edit fields whose
 * ids and navigation properties point at customers.
 */
using System;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.OnlineNutritionists;

namespace Albelio.Core.Domain.CustomCampaigns
{
    /// <summary>
    /// Represents a topic of a campaign with its discount, for all its specialists or for chosen ones
    /// </summary>
    public partial class CustomCampaignOnlineNutritionistTopic : BaseEntity
    {
        public int CustomCampaignId { get; set; }

        public virtual CustomCampaign CustomCampaign { get; set; }

        public int OnlineNutritionistTopicId { get; set; }

        public virtual OnlineNutritionistTopic OnlineNutritionistTopic { get; set; }

        public decimal Discount { get; set; }

        /// <summary>
        /// When false, the chosen specialists are
        /// CustomCampaignOnlineNutritionistTopicOnlineNutritionist rows that point at this row.
        /// </summary>
        public bool AllDoctors { get; set; }

        public bool Deleted { get; set; }

        public DateTime CreatedAt { get; set; }

        public int CreatedById { get; set; }

        public virtual Customer CreatedBy { get; set; }

        public DateTime LastEdittedAt { get; set; }

        public int LastEdittedById { get; set; }

        public virtual Customer LastEdittedBy { get; set; }
    }
}
