/*
 * Keeps a snapshot of a campaign topic row. The copying constructor takes the row's ids, discount,
 * flags and last-edit fields as they are when it runs. It leaves out the creation fields and every
 * navigation property except the topic row itself.
 */
using System;

namespace Albelio.Core.Domain.CustomCampaigns
{
    /// <summary>
    /// Represents a topic of a campaign as it was saved
    /// </summary>
    public partial class CustomCampaignOnlineNutritionistTopicHistory : BaseEntity
    {
        /// <summary>
        /// Builds an empty snapshot with every field at its default value.
        /// </summary>
        public CustomCampaignOnlineNutritionistTopicHistory()
        {
        }

        /// <summary>
        /// Reads campaignTopic directly, so a null argument throws. The snapshot keeps the Id the
        /// topic row has at the time of the call, for example zero if the row has no id yet.
        /// </summary>
        public CustomCampaignOnlineNutritionistTopicHistory(CustomCampaignOnlineNutritionistTopic campaignTopic)
        {
            CustomCampaignOnlineNutritionistTopic = campaignTopic;
            CustomCampaignOnlineNutritionistTopicId = campaignTopic.Id;
            CustomCampaignId = campaignTopic.CustomCampaignId;
            OnlineNutritionistTopicId = campaignTopic.OnlineNutritionistTopicId;
            Discount = campaignTopic.Discount;
            AllDoctors = campaignTopic.AllDoctors;
            Deleted = campaignTopic.Deleted;
            LastEdittedAt = campaignTopic.LastEdittedAt;
            LastEdittedById = campaignTopic.LastEdittedById;
        }

        public int CustomCampaignOnlineNutritionistTopicId { get; set; }

        public virtual CustomCampaignOnlineNutritionistTopic CustomCampaignOnlineNutritionistTopic { get; set; }

        public int CustomCampaignId { get; set; }

        public int OnlineNutritionistTopicId { get; set; }

        public decimal Discount { get; set; }

        public bool AllDoctors { get; set; }

        public bool Deleted { get; set; }

        public DateTime LastEdittedAt { get; set; }

        public int LastEdittedById { get; set; }
    }
}
