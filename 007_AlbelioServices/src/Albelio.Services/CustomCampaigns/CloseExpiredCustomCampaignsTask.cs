/*
 * Closes custom campaigns that have ended. It asks the campaign service for not-canceled
 * campaigns, passing the current UTC time as the end-date filter. It then sets each one to Closed
 * and saves it individually through the same service.
 */
using Albelio.Core.Domain.CustomCampaigns;
using Albelio.Services.Tasks;
using System;
using System.Linq;

namespace Albelio.Services.CustomCampaigns
{
    internal class CloseExpiredCustomCampaignsTask : ITask
    {
        private readonly ICustomCampaignService _customCampaignService;

        public CloseExpiredCustomCampaignsTask(ICustomCampaignService customCampaignService)
        {
            _customCampaignService = customCampaignService;
        }

        public void Execute()
        {
            var notCanceledCampaigns = _customCampaignService.GetAllCustomCampaigns(endDate: DateTime.UtcNow, campaignStatus: FilterCampaignStatus.NotCanceledCampaigns);
            // ToList copies the results into a list before the loop, so the source is not still
            // being enumerated while each update is written.
            foreach (var campaign in notCanceledCampaigns.ToList())
            {
                campaign.Status = CampaignStatus.Closed;
                _customCampaignService.UpdateCustomCampaign(campaign);
            }
        }
    }
}
