using Albelio.Core.Domain.CustomCampaigns;
using System.Collections.Generic;

namespace Albelio.Services.CustomCampaigns
{
    public interface ICustomCampaignHistoryService
    {
        /// <summary>
        /// Gets a list of all custom campaign history by custom campaign id
        /// </summary>
        /// <param name="id">Identifier of the Custom campaign</param>
        /// <returns>A list of all custom campaigns</returns>
        List<CustomCampaignHistory> GetAllCustomCampaignHistoryByCustomCampaignId(int id);

        /// <summary>
        /// Inserts custom campaign history
        /// </summary>
        /// <param name="customCampaignHistory">Custom campaign history</param>
        void InsertCustomCampaignHistory(CustomCampaignHistory customCampaignHistory);
    }
}
