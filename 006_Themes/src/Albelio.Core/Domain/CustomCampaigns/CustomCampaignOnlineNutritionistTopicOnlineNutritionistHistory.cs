/*
 * Keeps a snapshot of a specialist chosen for a campaign topic. The copying constructor takes the
 * choice's own id, the topic row id, the specialist id, the deleted flag and the last-edit fields
 * as they are when it runs.
 */
using System;

namespace Albelio.Core.Domain.CustomCampaigns
{
    /// <summary>
    /// Represents a specialist of a campaign's topic as it was saved
    /// </summary>
    public partial class CustomCampaignOnlineNutritionistTopicOnlineNutritionistHistory : BaseEntity
    {
        /// <summary>
        /// Builds an empty snapshot with every field at its default value.
        /// </summary>
        public CustomCampaignOnlineNutritionistTopicOnlineNutritionistHistory()
        {
        }

        /// <summary>
        /// A null topicSpecialist throws on the first read. The creation fields and the specialist
        /// and editor navigation properties are not copied; only the chosen-specialist navigation
        /// property is set.
        /// </summary>
        public CustomCampaignOnlineNutritionistTopicOnlineNutritionistHistory(CustomCampaignOnlineNutritionistTopicOnlineNutritionist topicSpecialist)
        {
            CustomCampaignOnlineNutritionistTopicOnlineNutritionist = topicSpecialist;
            CustomCampaignOnlineNutritionistTopicOnlineNutritionistId = topicSpecialist.Id;
            CustomCampaignOnlineNutritionistTopicId = topicSpecialist.CustomCampaignOnlineNutritionistTopicId;
            OnlineNutritionistId = topicSpecialist.OnlineNutritionistId;
            Deleted = topicSpecialist.Deleted;
            LastEdittedAt = topicSpecialist.LastEdittedAt;
            LastEdittedById = topicSpecialist.LastEdittedById;
        }

        public int CustomCampaignOnlineNutritionistTopicOnlineNutritionistId { get; set; }

        public virtual CustomCampaignOnlineNutritionistTopicOnlineNutritionist CustomCampaignOnlineNutritionistTopicOnlineNutritionist { get; set; }

        public int CustomCampaignOnlineNutritionistTopicId { get; set; }

        public int OnlineNutritionistId { get; set; }

        public bool Deleted { get; set; }

        public DateTime LastEdittedAt { get; set; }

        public int LastEdittedById { get; set; }
    }
}
