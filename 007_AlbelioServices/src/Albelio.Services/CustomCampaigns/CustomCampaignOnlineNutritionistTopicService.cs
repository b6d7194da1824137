/*
 * Manages which online nutritionist topics belong to a custom campaign and keeps a history of each
 * change. Insert and update build a CustomCampaignOnlineNutritionistTopicHistory from the entity,
 * write the entity through the repository, and then pass the history record to the history
 * service. Reads go straight to the repository's Table and filter by campaign id. The list methods
 * exclude rows marked Deleted, while the single-row lookups by campaign and topic do not.
 */
using Albelio.Core.Data;
using Albelio.Core.Domain.CustomCampaigns;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Services.CustomCampaigns
{
    public class CustomCampaignOnlineNutritionistTopicService : ICustomCampaignOnlineNutritionistTopicService
    {
        private readonly IRepository<CustomCampaignOnlineNutritionistTopic> _customCampaignOnlineNutritionistTopicRepository;

        /// <summary>
        /// This service receives one history record for each insert or update made here.
        /// </summary>
        private readonly ICustomCampaignOnlineNutritionistTopicHistoryService _customCampaignOnlineNutritionistTopicHistoryService;
        public CustomCampaignOnlineNutritionistTopicService(IRepository<CustomCampaignOnlineNutritionistTopic> customCampaignOnlineNutritionistTopicRepository, ICustomCampaignOnlineNutritionistTopicHistoryService customCampaignOnlineNutritionistTopicHistoryService)
        {
            _customCampaignOnlineNutritionistTopicRepository = customCampaignOnlineNutritionistTopicRepository;
            _customCampaignOnlineNutritionistTopicHistoryService = customCampaignOnlineNutritionistTopicHistoryService;
        }

        public List<CustomCampaignOnlineNutritionistTopic> GetCustomCampaignOnlineNutritionistTopicByCustomCampaignId(int id)
        {
            // This method and GetAllCustomCampaignOnlineNutritionistTopic return the same set: the
            // campaign's rows with Deleted false, in store order, or an empty list.
            return _customCampaignOnlineNutritionistTopicRepository.Table.Where(c => c.CustomCampaignId == id && !c.Deleted).ToList();
        }

        public CustomCampaignOnlineNutritionistTopic GetCustomCampaignOnlineNutritionistTopicByCustomCampaignIdAndTopicId(int customCampaignId, int onlineNutritionistTopicId)
        {
            // Returns null when the topic is not linked to the campaign. Soft-deleted links are
            // still found, as in GetCustomCampaignOnlineNutritionistTopic, which uses the same
            // predicate.
            return _customCampaignOnlineNutritionistTopicRepository.Table.FirstOrDefault(c => c.CustomCampaignId == customCampaignId && c.OnlineNutritionistTopicId == onlineNutritionistTopicId);
        }

        public void InsertCustomCampaignOnlineNutritionistTopic(CustomCampaignOnlineNutritionistTopic customCampaignOnlineNutritionistTopic)
        {
            if (customCampaignOnlineNutritionistTopic == null)
                throw new ArgumentNullException("customCampaignOnlineNutritionistTopic");

            // The history record is built before the insert; the entity is then saved first and
            // its history second, each through its own call.
            var historyItem = new CustomCampaignOnlineNutritionistTopicHistory(customCampaignOnlineNutritionistTopic);

            _customCampaignOnlineNutritionistTopicRepository.Insert(customCampaignOnlineNutritionistTopic);

            _customCampaignOnlineNutritionistTopicHistoryService.InsertCustomCampaignOnlineNutritionistTopicHistory(historyItem);
        }


        public void UpdateCustomCampaignOnlineNutritionistTopic(CustomCampaignOnlineNutritionistTopic customCampaignOnlineNutritionistTopic)
        {
            if (customCampaignOnlineNutritionistTopic == null)
                throw new ArgumentNullException("customCampaignOnlineNutritionistTopic");

            // Each update appends a new history row built from the entity's values at call time;
            // earlier history rows are left unchanged.
            var historyItem = new CustomCampaignOnlineNutritionistTopicHistory(customCampaignOnlineNutritionistTopic);

            _customCampaignOnlineNutritionistTopicRepository.Update(customCampaignOnlineNutritionistTopic);

            _customCampaignOnlineNutritionistTopicHistoryService.InsertCustomCampaignOnlineNutritionistTopicHistory(historyItem);
        }

        public CustomCampaignOnlineNutritionistTopic GetCustomCampaignOnlineNutritionistTopic(int campaignId, int topicId)
        {
            return _customCampaignOnlineNutritionistTopicRepository.Table.FirstOrDefault(x => x.CustomCampaignId == campaignId && x.OnlineNutritionistTopicId == topicId);
        }

        public List<CustomCampaignOnlineNutritionistTopic> GetAllCustomCampaignOnlineNutritionistTopic(int campaignId)
        {
            return _customCampaignOnlineNutritionistTopicRepository.Table.Where(x => x.CustomCampaignId == campaignId && x.Deleted == false).ToList();
        }
    }
}
