/*
 * Records one specialist chosen for a campaign topic. Each row also has a deleted flag and
 * creation and last-edit fields whose ids and navigation properties point at customers.
 */
using System;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.OnlineNutritionists;

namespace Albelio.Core.Domain.CustomCampaigns
{
    /// <summary>
    /// Represents a specialist chosen for a topic of a campaign
    /// </summary>
    public partial class CustomCampaignOnlineNutritionistTopicOnlineNutritionist : BaseEntity
    {
        /// <summary>
        /// This is the id of the campaign topic row, not of the topic itself; the topic is reached
        /// through that row's OnlineNutritionistTopicId.
        /// </summary>
        public int CustomCampaignOnlineNutritionistTopicId { get; set; }

        public virtual CustomCampaignOnlineNutritionistTopic CustomCampaignOnlineNutritionistTopic { get; set; }

        public int OnlineNutritionistId { get; set; }

        public virtual OnlineNutritionist OnlineNutritionist { get; set; }

        public bool Deleted { get; set; }

        public DateTime CreatedAt { get; set; }

        public int CreatedById { get; set; }

        public virtual Customer CreatedBy { get; set; }

        public DateTime LastEdittedAt { get; set; }

        public int LastEdittedById { get; set; }

        public virtual Customer LastEdittedBy { get; set; }
    }
}
