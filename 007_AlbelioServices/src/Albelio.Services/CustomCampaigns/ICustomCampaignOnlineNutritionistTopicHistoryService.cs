using Albelio.Core.Domain.CustomCampaigns;
using System.Collections.Generic;

namespace Albelio.Services.CustomCampaigns
{
    public interface ICustomCampaignOnlineNutritionistTopicHistoryService
    {
        /// <summary>
        /// Gets a list of all custom campaign topic history by custom campaign topic id
        /// </summary>
        /// <param name="id">Custom campaign Topic identifier</param>
        /// <returns>A list of all custom campaign topic</returns>
        List<CustomCampaignOnlineNutritionistTopicHistory> GetCustomCampaignOnlineNutritionistTopicHistoryByCustomCampaignOnlineNutritionistTopicId(int id);

        /// <summary>
        /// Inserts custom campaign topic history
        /// </summary>
        /// <param name="customCampaignOnlineNutritionistTopicHistory">Custom campaign Online nutritionist topic history</param>
        void InsertCustomCampaignOnlineNutritionistTopicHistory(CustomCampaignOnlineNutritionistTopicHistory customCampaignOnlineNutritionistTopicHistory);
    }
}
