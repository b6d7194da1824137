/*
 * Keeps the history trail for links between a custom campaign and an online nutritionist topic.
 * CustomCampaignOnlineNutritionistTopicService builds a history record from each link it inserts
 * or updates and passes it through ICustomCampaignOnlineNutritionistTopicHistoryService to the
 * insert method here. The read method returns every record stored for one link id.
 */
using Albelio.Core.Data;
using Albelio.Core.Domain.CustomCampaigns;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Services.CustomCampaigns
{
    public class CustomCampaignOnlineNutritionistTopicHistoryService : ICustomCampaignOnlineNutritionistTopicHistoryService
    {
        #region Fields

        private readonly IRepository<CustomCampaignOnlineNutritionistTopicHistory> _customCampaignOnlineNutritionistTopicHistoryRepository;

        #endregion

        #region Ctor

        public CustomCampaignOnlineNutritionistTopicHistoryService(IRepository<CustomCampaignOnlineNutritionistTopicHistory> customCampaignOnlineNutritionistTopicHistoryRepository)
        {
            _customCampaignOnlineNutritionistTopicHistoryRepository = customCampaignOnlineNutritionistTopicHistoryRepository;
        }

        #endregion

        #region Methods

        public List<CustomCampaignOnlineNutritionistTopicHistory> GetCustomCampaignOnlineNutritionistTopicHistoryByCustomCampaignOnlineNutritionistTopicId(int id)
        {
            // The method matches on the link id, not the campaign id, and applies no ordering or
            // other filter; when nothing matches it returns an empty list.
            return _customCampaignOnlineNutritionistTopicHistoryRepository.Table.Where(c => c.CustomCampaignOnlineNutritionistTopicId == id).ToList();
        }


        public void InsertCustomCampaignOnlineNutritionistTopicHistory(CustomCampaignOnlineNutritionistTopicHistory customCampaignOnlineNutritionistTopicHistory)
        {
            // Null throws ArgumentNullException, and the parameter name is given as a string
            // literal, so it must be edited by hand if the parameter is renamed.
            if (customCampaignOnlineNutritionistTopicHistory == null)
                throw new ArgumentNullException("customCampaignOnlineNutritionistTopicHistory");

            _customCampaignOnlineNutritionistTopicHistoryRepository.Insert(customCampaignOnlineNutritionistTopicHistory);
        }

        #endregion
    }
}
