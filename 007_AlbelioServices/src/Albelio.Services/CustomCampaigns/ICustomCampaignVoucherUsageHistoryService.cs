/*
 * Records and queries voucher usage history for custom campaigns: by customer and campaign, by
 * consultation, by campaign names with a period and code, by campaign with paging, or reserved
 * entries by voucher.
 */
using Albelio.Core;
using Albelio.Core.Domain.CustomCampaigns;
using System;
using System.Collections.Generic;

namespace Albelio.Services.CustomCampaigns
{
    public interface ICustomCampaignVoucherUsageHistoryService
    {
        void InsertCustomCampaignVoucherUsageHistory(CustomCampaignVoucherUsageHistory customCampaignVoucherUsageHistory);

        void UpdateCustomCampaignVoucherUsageHistory(CustomCampaignVoucherUsageHistory customCampaignVoucherUsageHistory);

        List<CustomCampaignVoucherUsageHistory> GetVoucherUsageHistoryByCustomerIdAndCampaignId(int customerId, int campaignId);

        /// <summary>
        /// Takes the same filter arguments as the custom campaign search by name, date and voucher
        /// code, applied here to usage entries.
        /// </summary>
        List<CustomCampaignVoucherUsageHistory> GetCustomCampaignsUsagesByCampaignNameDateAndVoucherCode(List<string> campaignNames, DateTime startDate, DateTime endDate, string code, bool deleted);

        CustomCampaignVoucherUsageHistory GetVoucherUsageHistoryByConsultationId(int consultationId);

        /// <summary>
        /// With the default paging, a call without page arguments returns the whole history on one
        /// page.
        /// </summary>
        IPagedList<CustomCampaignVoucherUsageHistory> GetVoucherUsageHistoryByCampaignId(int campaignId, int pageIndex = 0, int pageSize = int.MaxValue);

        List<CustomCampaignVoucherUsageHistory> GetReservedVoucherUsageHistoryByVoucherId(int voucherId, bool linkActive);
    }
}
