using Albelio.Core.Domain.CustomCampaigns;
using System.Collections.Generic;

namespace Albelio.Services.CustomCampaigns
{
    public interface ICustomCampaignOnlineNutritionistTopicOnlineNutritionistService
    {
        /// <summary>
        /// Gets a list of all custom campaign Online nutritionist topic online nutritionist
        /// </summary>
        /// <param name="id">Identifier of the Custom campaign</param>
        /// <returns>A list of all custom campaign topic online nutritionist</returns>
        List<CustomCampaignOnlineNutritionistTopicOnlineNutritionist> GetCustomCampaignOnlineNutritionistTopicOnlineNutritionistByCustomCampaignOnlineNutritionistTopicId(int id);

        CustomCampaignOnlineNutritionistTopicOnlineNutritionist GetCampaignTopicNutritionistByTopicIdAndNutritionistId(int campaignTopicId, int nutritionistId);

        /// <summary>
        /// Inserts custom campaign topic online nutritionist
        /// </summary>
        /// <param name="customCampaignOnlineNutritionistTopicOnlineNutritionist">Custom campaign topic nutritionist</param>
        void InsertCustomCampaignOnlineNutritionistTopicOnlineNutritionist(CustomCampaignOnlineNutritionistTopicOnlineNutritionist customCampaignOnlineNutritionistTopicOnlineNutritionist);

        /// <summary>
        /// Updates custom campaign topic online nutritionist
        /// </summary>
        /// <param name="customCampaignOnlineNutritionistTopicOnlineNutritionist">Custom campaign topic nutritionist</param>
        void UpdateCustomCampaignOnlineNutritionistTopicOnlineNutritionist(CustomCampaignOnlineNutritionistTopicOnlineNutritionist customCampaignOnlineNutritionistTopicOnlineNutritionist);

        CustomCampaignOnlineNutritionistTopicOnlineNutritionist GetCustomCampaignOnlineNutritionistTopicOnlineNutritionist(int customCampaignOnlineNutritionistTopicId, int onlineNutritionistId);

        List<CustomCampaignOnlineNutritionistTopicOnlineNutritionist> GetAllCustomCampaignOnlineNutritionistTopicOnlineNutritionist(int customCampaignOnlineNutritionistTopicId);
    }
}
