/*
 * Manages which online nutritionists are assigned to a campaign topic and keeps an audit trail of
 * each change. Insert and update first build a history object from the entity, then write the
 * entity through the repository, then save that history object through the history service, so
 * each call leaves one new history row. Lookups query the repository's Table directly: by topic id
 * including soft-deleted rows, by topic and nutritionist pair, or by topic id excluding rows
 * marked Deleted.
 */
using Albelio.Core.Data;
using Albelio.Core.Domain.CustomCampaigns;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Services.CustomCampaigns
{
    public class CustomCampaignOnlineNutritionistTopicOnlineNutritionistService : ICustomCampaignOnlineNutritionistTopicOnlineNutritionistService
    {
        #region Fields

        private readonly IRepository<CustomCampaignOnlineNutritionistTopicOnlineNutritionist> _customCampaignOnlineNutritionistTopicOnlineNutritionistRepository;

        /// <summary>
        /// This history service receives one record for each insert or update made by this service;
        /// callers should not add history themselves, or a change would be recorded twice.
        /// </summary>
        private readonly ICustomCampaignOnlineNutritionistTopicOnlineNutritionistHistoryService _customCampaignOnlineNutritionistTopicOnlineNutritionistHistoryService;

        #endregion

        #region Ctor

        public CustomCampaignOnlineNutritionistTopicOnlineNutritionistService(IRepository<CustomCampaignOnlineNutritionistTopicOnlineNutritionist> customCampaignOnlineNutritionistTopicOnlineNutritionistRepository, ICustomCampaignOnlineNutritionistTopicOnlineNutritionistHistoryService customCampaignOnlineNutritionistTopicOnlineNutritionistHistoryService)
        {
            _customCampaignOnlineNutritionistTopicOnlineNutritionistRepository = customCampaignOnlineNutritionistTopicOnlineNutritionistRepository;
            _customCampaignOnlineNutritionistTopicOnlineNutritionistHistoryService = customCampaignOnlineNutritionistTopicOnlineNutritionistHistoryService;
        }

        #endregion

        #region Methods

        public List<CustomCampaignOnlineNutritionistTopicOnlineNutritionist> GetCustomCampaignOnlineNutritionistTopicOnlineNutritionistByCustomCampaignOnlineNutritionistTopicId(int id)
        {
            // Unlike GetAllCustomCampaignOnlineNutritionistTopicOnlineNutritionist, this method
            // does not filter on Deleted, so soft-deleted assignments for the topic are included.
            return _customCampaignOnlineNutritionistTopicOnlineNutritionistRepository.Table.Where(c => c.CustomCampaignOnlineNutritionistTopicId == id).ToList();
        }


        public CustomCampaignOnlineNutritionistTopicOnlineNutritionist GetCampaignTopicNutritionistByTopicIdAndNutritionistId(int campaignTopicId, int nutritionistId)
        {
            // FirstOrDefault returns null when the topic has no row for that nutritionist. If
            // several rows share the pair, whichever the store yields first is returned.
            // GetCustomCampaignOnlineNutritionistTopicOnlineNutritionist uses the same predicate,
            // and neither method checks Deleted.
            return _customCampaignOnlineNutritionistTopicOnlineNutritionistRepository.Table.FirstOrDefault(c => c.CustomCampaignOnlineNutritionistTopicId == campaignTopicId && c.OnlineNutritionistId == nutritionistId);
        }

        public void InsertCustomCampaignOnlineNutritionistTopicOnlineNutritionist(CustomCampaignOnlineNutritionistTopicOnlineNutritionist customCampaignOnlineNutritionistTopicOnlineNutritionist)
        {
            if (customCampaignOnlineNutritionistTopicOnlineNutritionist == null)
                throw new ArgumentNullException("customCampaignOnlineNutritionistTopicOnlineNutritionist");

            // The history object is built before the repository insert, so whatever its
            // constructor copies from the entity is taken before Insert runs.
            var historyItem = new CustomCampaignOnlineNutritionistTopicOnlineNutritionistHistory(customCampaignOnlineNutritionistTopicOnlineNutritionist);

            // The entity is written first and its history second, in two separate calls.
            _customCampaignOnlineNutritionistTopicOnlineNutritionistRepository.Insert(customCampaignOnlineNutritionistTopicOnlineNutritionist);

            _customCampaignOnlineNutritionistTopicOnlineNutritionistHistoryService.InsertCustomCampaignOnlineNutritionistTopicOnlineNutritionistHistory(historyItem);
        }

        public void UpdateCustomCampaignOnlineNutritionistTopicOnlineNutritionist(CustomCampaignOnlineNutritionistTopicOnlineNutritionist customCampaignOnlineNutritionistTopicOnlineNutritionist)
        {
            if (customCampaignOnlineNutritionistTopicOnlineNutritionist == null)
                throw new ArgumentNullException("customCampaignOnlineNutritionistTopicOnlineNutritionist");

            // As in insert, the history object is built from the entity's values at call time, and
            // each update appends a new history row rather than changing an earlier one.
            var historyItem = new CustomCampaignOnlineNutritionistTopicOnlineNutritionistHistory(customCampaignOnlineNutritionistTopicOnlineNutritionist);

            _customCampaignOnlineNutritionistTopicOnlineNutritionistRepository.Update(customCampaignOnlineNutritionistTopicOnlineNutritionist);

            _customCampaignOnlineNutritionistTopicOnlineNutritionistHistoryService.InsertCustomCampaignOnlineNutritionistTopicOnlineNutritionistHistory(historyItem);
        }

        public CustomCampaignOnlineNutritionistTopicOnlineNutritionist GetCustomCampaignOnlineNutritionistTopicOnlineNutritionist(int customCampaignOnlineNutritionistTopicId, int onlineNutritionistId)
        {
            // Returns null when no assignment exists. It does not check Deleted, so a caller that
            // wants only active assignments must test that flag itself.
            return _customCampaignOnlineNutritionistTopicOnlineNutritionistRepository.Table.FirstOrDefault(x => x.CustomCampaignOnlineNutritionistTopicId == customCampaignOnlineNutritionistTopicId && x.OnlineNutritionistId == onlineNutritionistId);
        }

        public List<CustomCampaignOnlineNutritionistTopicOnlineNutritionist> GetAllCustomCampaignOnlineNutritionistTopicOnlineNutritionist(int customCampaignOnlineNutritionistTopicId)
        {
            // Only rows with Deleted false are returned, so soft-deleted assignments stay in the
            // table and in history but drop out of this list.
            return _customCampaignOnlineNutritionistTopicOnlineNutritionistRepository.Table.Where(x => x.CustomCampaignOnlineNutritionistTopicId == customCampaignOnlineNutritionistTopicId && x.Deleted == false).ToList();
        }
        #endregion
    }
}
