/*
 * Records and reads history for the assignments of an online nutritionist to a campaign topic.
 * CustomCampaignOnlineNutritionistTopicOnlineNutritionistService builds a history record from an
 * assignment on every insert and update and passes it to the insert method here. The read method
 * returns all records for one assignment id, so the successive states of an assignment can be
 * reviewed. Both methods go straight to one repository and hold no other state.
 */
using Albelio.Core.Data;
using Albelio.Core.Domain.CustomCampaigns;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Services.CustomCampaigns
{
    public class CustomCampaignOnlineNutritionistTopicOnlineNutritionistHistoryService : ICustomCampaignOnlineNutritionistTopicOnlineNutritionistHistoryService
    {
        #region Fields

        private readonly IRepository<CustomCampaignOnlineNutritionistTopicOnlineNutritionistHistory> _customCampaignOnlineNutritionistTopicOnlineNutritionistHistoryRepository;

        #endregion

        #region Ctor

        public CustomCampaignOnlineNutritionistTopicOnlineNutritionistHistoryService(IRepository<CustomCampaignOnlineNutritionistTopicOnlineNutritionistHistory> customCampaignOnlineNutritionistTopicOnlineNutritionistHistoryRepository)
        {
            _customCampaignOnlineNutritionistTopicOnlineNutritionistHistoryRepository = customCampaignOnlineNutritionistTopicOnlineNutritionistHistoryRepository;
        }

        #endregion

        #region Methods

        public List<CustomCampaignOnlineNutritionistTopicOnlineNutritionistHistory> GetCustomCampaignOnlineNutritionistTopicOnlineNutritionistHistoryByCustomCampaignOnlineNutritionistTopicOnlineNutritionistId(int id)
        {
            // The method matches on the assignment's own id, not the topic or nutritionist id, and
            // applies no ordering; an assignment without history yields an empty list.
            return _customCampaignOnlineNutritionistTopicOnlineNutritionistHistoryRepository.Table.Where(c => c.CustomCampaignOnlineNutritionistTopicOnlineNutritionistId == id).ToList();
        }

        public void InsertCustomCampaignOnlineNutritionistTopicOnlineNutritionistHistory(CustomCampaignOnlineNutritionistTopicOnlineNutritionistHistory customCampaignOnlineNutritionistTopicOnlineNutritionistHistory)
        {
            // Null throws ArgumentNullException and no record is written.
            if (customCampaignOnlineNutritionistTopicOnlineNutritionistHistory == null)
                throw new ArgumentNullException("customCampaignOnlineNutritionistTopicOnlineNutritionistHistory");

            _customCampaignOnlineNutritionistTopicOnlineNutritionistHistoryRepository.Insert(customCampaignOnlineNutritionistTopicOnlineNutritionistHistory);
        }
        #endregion

    }
}
