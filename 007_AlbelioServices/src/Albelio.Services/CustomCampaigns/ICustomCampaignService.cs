/*
 * Lookup and persistence contract for custom campaigns: name clash checks, filtered paged listing,
 * searches by voucher code, name and period, plus insert and update.
 */
using Albelio.Core;
using Albelio.Core.Domain.CustomCampaigns;
using System;
using System.Collections.Generic;

namespace Albelio.Services.CustomCampaigns
{
    public partial interface ICustomCampaignService
    {
        bool CustomCampaignWithNameExists(string name);

        /// <summary>
        /// With the defaults pageIndex 0 and pageSize int.MaxValue, the first page can hold every
        /// matching campaign.
        /// </summary>
        IPagedList<CustomCampaign> GetAllCustomCampaigns(string name = null, string voucherCode = null, DateTime? startDate = null, DateTime? endDate = null, VoucherCodesStatus? voucherCodesStatus = null, ApplicabilityType? applicabilityType = null, FilterCampaignStatus? campaignStatus = null, int pageIndex = 0, int pageSize = int.MaxValue);

        List<CustomCampaign> GetCustomCampaignsWithSameBaseSameOrFuturePeriod(string voucherCodeBase, DateTime startDate, DateTime endDate);

        /// <summary>
        /// caseInsensitive chooses whether voucherCode matching ignores letter case.
        /// </summary>
        List<CustomCampaign> GetActiveCustomCampaignsForVoucherCode(string voucherCode, bool caseInsensitive);

        List<string> GetCustomCampaignsByName(string name);

        CustomCampaign GetCustomCampaignById(int id);

        List<CustomCampaign> GetCustomCampaignsByNameDateAndVoucherCode(List<string> campaignNames, DateTime startDate, DateTime endDate, string code, bool deleted);

        void InsertCustomCampaign(CustomCampaign customCampaign);

        void UpdateCustomCampaign(CustomCampaign customCampaign);
    }
}
