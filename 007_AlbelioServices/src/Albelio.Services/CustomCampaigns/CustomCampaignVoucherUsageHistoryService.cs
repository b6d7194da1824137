/*
 * Reads and writes the records that link campaign vouchers to consultations, all through one
 * repository. Insert and update reject a null record before calling the repository. The queries
 * select by customer and campaign, by consultation, by voucher and link state, or by campaign with
 * paging. A report query combines a date range, a deletion filter, campaign names and a voucher
 * code. The filters navigate through each record's consultation and its voucher's campaign, so
 * they run as part of the repository query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.CustomCampaigns;

namespace Albelio.Services.CustomCampaigns
{
    /// <summary>
    /// Custom campaign voucher usage history service: the consultations the vouchers were used for
    /// </summary>
    public class CustomCampaignVoucherUsageHistoryService : ICustomCampaignVoucherUsageHistoryService
    {
        private readonly IRepository<CustomCampaignVoucherUsageHistory> _customCampaignVoucherUsageHistoryRepository;

        public CustomCampaignVoucherUsageHistoryService(IRepository<CustomCampaignVoucherUsageHistory> customCampaignVoucherUsageHistoryRepository)
        {
            this._customCampaignVoucherUsageHistoryRepository = customCampaignVoucherUsageHistoryRepository;
        }

        public void InsertCustomCampaignVoucherUsageHistory(CustomCampaignVoucherUsageHistory customCampaignVoucherUsageHistory)
        {
            if (customCampaignVoucherUsageHistory == null)
                throw new ArgumentNullException(nameof(customCampaignVoucherUsageHistory));

            _customCampaignVoucherUsageHistoryRepository.Insert(customCampaignVoucherUsageHistory);
        }

        public void UpdateCustomCampaignVoucherUsageHistory(CustomCampaignVoucherUsageHistory customCampaignVoucherUsageHistory)
        {
            if (customCampaignVoucherUsageHistory == null)
                throw new ArgumentNullException(nameof(customCampaignVoucherUsageHistory));

            _customCampaignVoucherUsageHistoryRepository.Update(customCampaignVoucherUsageHistory);
        }

        /// <summary>
        /// Matches on the consultation's customer and the voucher's campaign; nothing matching
        /// gives an empty list.
        /// </summary>
        public List<CustomCampaignVoucherUsageHistory> GetVoucherUsageHistoryByCustomerIdAndCampaignId(int customerId, int campaignId)
        {
            return _customCampaignVoucherUsageHistoryRepository.Table
                .Where(u => u.Consultation.CustomerId == customerId && u.CustomCampaignVoucher.CustomCampaignId == campaignId).ToList();
        }

        /// <summary>
        /// Gets the usages of the vouchers of the named campaigns (all campaigns when none is named) in the consultations
        /// made from the start date to the end date (included), of the vouchers that contain the code (when given)
        /// </summary>
        public List<CustomCampaignVoucherUsageHistory> GetCustomCampaignsUsagesByCampaignNameDateAndVoucherCode(List<string> campaignNames, DateTime startDate, DateTime endDate, string code, bool deleted)
        {
            // Turns the inclusive end date into an exclusive bound at the next midnight. For
            // example, an end of 10 March 14:30 becomes 11 March 00:00, so every consultation on
            // 10 March is counted. The start date is used as given, time included.
            var endDateExcluded = endDate.Date.AddDays(1);
            var query = _customCampaignVoucherUsageHistoryRepository.Table
                .Where(u => u.Consultation.CreatedOnUtc >= startDate && u.Consultation.CreatedOnUtc < endDateExcluded);

            // Usages from deleted campaigns are left out unless deleted is true; with true, usages
            // from both deleted and not deleted campaigns are returned.
            if (!deleted)
                query = query.Where(u => !u.CustomCampaignVoucher.CustomCampaign.Deleted);

            // A null or empty name list applies no campaign filter.
            if (campaignNames != null && campaignNames.Count > 0)
                query = query.Where(u => campaignNames.Contains(u.CustomCampaignVoucher.CustomCampaign.Name));

            // Matches any voucher whose generated code contains the text; a blank or
            // whitespace-only code applies no filter.
            if (!string.IsNullOrWhiteSpace(code))
                query = query.Where(u => u.CustomCampaignVoucher.VoucherGeneratedCode.Contains(code));

            // Sorts by campaign name, then by consultation creation time within each campaign.
            return query.OrderBy(u => u.CustomCampaignVoucher.CustomCampaign.Name).ThenBy(u => u.Consultation.CreatedOnUtc).ToList();
        }

        public CustomCampaignVoucherUsageHistory GetVoucherUsageHistoryByConsultationId(int consultationId)
        {
            // Returns null when the consultation has no voucher usage.
            return _customCampaignVoucherUsageHistoryRepository.Table.FirstOrDefault(u => u.ConsultationId == consultationId);
        }

        public IPagedList<CustomCampaignVoucherUsageHistory> GetVoucherUsageHistoryByCampaignId(int campaignId, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            // Ordering by Id gives the pages a fixed order; with the default page size of
            // int.MaxValue, all usages of the campaign come in one page.
            var query = _customCampaignVoucherUsageHistoryRepository.Table
                .Where(u => u.CustomCampaignVoucher.CustomCampaignId == campaignId).OrderBy(u => u.Id);

            return new PagedList<CustomCampaignVoucherUsageHistory>(query, pageIndex, pageSize);
        }

        /// <summary>
        /// Selects one voucher's usages whose LinkActive equals the flag, so either active or
        /// inactive links can be fetched.
        /// </summary>
        public List<CustomCampaignVoucherUsageHistory> GetReservedVoucherUsageHistoryByVoucherId(int voucherId, bool linkActive)
        {
            return _customCampaignVoucherUsageHistoryRepository.Table
                .Where(u => u.CustomCampaignVoucherId == voucherId && u.LinkActive == linkActive).ToList();
        }
    }
}
