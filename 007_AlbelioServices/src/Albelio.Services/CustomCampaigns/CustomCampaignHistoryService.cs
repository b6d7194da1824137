/*
 * Reads and writes history records for custom campaigns through a single repository. One method
 * loads every record for a campaign id, and the other inserts a new record after rejecting null.
 */
using Albelio.Core.Data;
using Albelio.Core.Domain.CustomCampaigns;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Services.CustomCampaigns
{
    public class CustomCampaignHistoryService : ICustomCampaignHistoryService
    {
        #region Fields

        private readonly IRepository<CustomCampaignHistory> _customCampaignHistoryRepository;

        #endregion

        #region Ctor

        public CustomCampaignHistoryService(IRepository<CustomCampaignHistory> customCampaignHistoryRepository)
        {
            _customCampaignHistoryRepository = customCampaignHistoryRepository;
        }

        #endregion

        #region Methods

        public List<CustomCampaignHistory> GetAllCustomCampaignHistoryByCustomCampaignId(int id)
        {
            // The filter runs against the repository's Table with no ordering, so rows come back
            // in store order; an id with no history yields an empty list rather than null.
            return _customCampaignHistoryRepository.Table.Where(c => c.CustomCampaignId == id).ToList();
        }

        public void InsertCustomCampaignHistory(CustomCampaignHistory customCampaignHistory)
        {
            // Null is rejected with ArgumentNullException before the repository is touched, so
            // nothing is written.
            if (customCampaignHistory == null)
                throw new ArgumentNullException(nameof(customCampaignHistory));

            _customCampaignHistoryRepository.Insert(customCampaignHistory);
        }

        #endregion

    }
}
