using Albelio.Core.Domain.CustomCampaigns;
using System.Collections.Generic;

namespace Albelio.Services.CustomCampaigns
{
    public interface ICustomCampaignOnlineNutritionistTopicService
    {
        /// <summary>
        /// Gets a list of all custom campaign topic by custom campaign id
        /// </summary>
        /// <param name="id">Identifier of the Custom campaign</param>
        /// <returns>A list of all custom campaign topics</returns>
        List<CustomCampaignOnlineNutritionistTopic> GetCustomCampaignOnlineNutritionistTopicByCustomCampaignId(int id);

        CustomCampaignOnlineNutritionistTopic GetCustomCampaignOnlineNutritionistTopicByCustomCampaignIdAndTopicId(int customCampaignId, int onlineNutritionistTopicId);

        /// <summary>
        /// Inserts custom campaign topic
        /// </summary>
        /// <param name="customCampaignOnlineNutritionistTopic">Custom campaign topic</param>
        void InsertCustomCampaignOnlineNutritionistTopic(CustomCampaignOnlineNutritionistTopic customCampaignOnlineNutritionistTopic);

        /// <summary>
        /// Updates custom campaign topic
        /// </summary>
        /// <param name="customCampaignOnlineNutritionistTopic">Custom campaign topic</param>
        void UpdateCustomCampaignOnlineNutritionistTopic(CustomCampaignOnlineNutritionistTopic customCampaignOnlineNutritionistTopic);

        CustomCampaignOnlineNutritionistTopic GetCustomCampaignOnlineNutritionistTopic(int campaignId, int topicId);

        List<CustomCampaignOnlineNutritionistTopic> GetAllCustomCampaignOnlineNutritionistTopic(int campaignId);
    }
}
