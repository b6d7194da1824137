using Albelio.Core.Domain.CustomCampaigns;
using System.Collections.Generic;

namespace Albelio.Services.CustomCampaigns
{
    public interface ICustomCampaignOnlineNutritionistTopicOnlineNutritionistHistoryService
    {
        /// <summary>
        /// Gets a list of all custom campaign Online nutritionist topic online nutritionist history by custom campaign topic identifier
        /// </summary>
        /// <param name="id">Custom campaign Online nutritionist topic identifier</param>
        /// <returns>A list of all custom campaign Online nutritionist topic online nutritionist history</returns>
        List<CustomCampaignOnlineNutritionistTopicOnlineNutritionistHistory> GetCustomCampaignOnlineNutritionistTopicOnlineNutritionistHistoryByCustomCampaignOnlineNutritionistTopicOnlineNutritionistId(int id);

        /// <summary>
        /// Inserts custom campaign Online nutritionist topic online nutritionist history
        /// </summary>
        /// <param name="customCampaignOnlineNutritionistTopicOnlineNutritionistHistory">Custom campaign topic nutritionist history</param>
        void InsertCustomCampaignOnlineNutritionistTopicOnlineNutritionistHistory(CustomCampaignOnlineNutritionistTopicOnlineNutritionistHistory customCampaignOnlineNutritionistTopicOnlineNutritionistHistory);
    }
}
