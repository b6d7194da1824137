/*
 * Reads and writes custom campaigns through a repository, building each lookup as a query that is
 * narrowed one filter at a time before it runs. Filtering by voucher code is handed to the voucher
 * service. When the list query filters on a voucher code, the results are loaded into memory and
 * checked one campaign at a time. Each insert or update writes the campaign first and then records
 * a history entry through the history service. That history entry is built from the campaign
 * before the repository write.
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
    /// Custom campaign service
    /// </summary>
    public class CustomCampaignService : ICustomCampaignService
    {
        private readonly IRepository<Albelio.Core.Domain.CustomCampaigns.CustomCampaign> _customCampaignRepository;
        private readonly ICustomCampaignHistoryService _customCampaignHistoryService;
        private readonly ICustomCampaignVoucherService _customCampaignVoucherService;

        #region constructor

        public CustomCampaignService(IRepository<Albelio.Core.Domain.CustomCampaigns.CustomCampaign> customCampaignRepository,
            ICustomCampaignHistoryService customCampaignHistoryService,
            ICustomCampaignVoucherService customCampaignVoucherService)
        {
            this._customCampaignRepository = customCampaignRepository;
            this._customCampaignHistoryService = customCampaignHistoryService;
            this._customCampaignVoucherService = customCampaignVoucherService;
        }

        #endregion

        /// <summary>
        /// Compares the name exactly and does not skip soft-deleted campaigns, so a deleted
        /// campaign's name still counts as taken.
        /// </summary>
        public bool CustomCampaignWithNameExists(string name)
        {
            return _customCampaignRepository.Table.Any(c => c.Name == name);
        }

        /// <summary>
        /// Gets all custom campaigns
        /// </summary>
        /// <param name="name">Campagin Name</param>
        /// <param name="voucherCode">Voucher Code</param>
        /// <param name="startDate">Start Date</param>
        /// <param name="endDate">End Date</param>
        /// <param name="applicabilityType">Applicability Type</param>
        /// <param name="voucherCodesStatus">Voucher Codes Status</param>
        /// <param name="campaignStatus">Campaign Status</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Custom campaigns</returns>
        public IPagedList<Albelio.Core.Domain.CustomCampaigns.CustomCampaign> GetAllCustomCampaigns(
            string name = null, string voucherCode = null, DateTime? startDate = null, DateTime? endDate = null,
            VoucherCodesStatus? voucherCodesStatus = null, ApplicabilityType? applicabilityType = null, FilterCampaignStatus? campaignStatus = null,
            int pageIndex = 0, int pageSize = int.MaxValue)
        {
            // Soft-deleted campaigns never appear in this listing, whatever the other filters are.
            var query = _customCampaignRepository.Table.Where(c => !c.Deleted);

            if (!string.IsNullOrEmpty(name))
            {
                query = query.Where(c => c.Name.Contains(name));
            }

            if (startDate.HasValue)
            {
                // Together with the end-date filter, this keeps only campaigns whose whole window
                // lies inside the given dates, not those that merely overlap them.
                query = query.Where(c => c.StartDate >= startDate);
            }

            if (endDate.HasValue)
            {
                query = query.Where(c => c.EndDate <= endDate);
            }

            // Calling Equals on the enum constant with the nullable argument returns false for
            // null, so a missing filter adds no condition. The same pattern is used for status and
            // voucher generation below.
            if (ApplicabilityType.AllSpecialities.Equals(applicabilityType))
            {
                query = query.Where(c => c.AllSpecialities == true);
            }
            else if (ApplicabilityType.NotAllSpecialities.Equals(applicabilityType))
            {
                query = query.Where(c => c.AllSpecialities == false);
            }            

            if (FilterCampaignStatus.Activated.Equals(campaignStatus))
            {
                query = query.Where(c => c.Status == CampaignStatus.Activated);
            }
            else if (FilterCampaignStatus.Deactivated.Equals(campaignStatus))
            {
                query = query.Where(c => c.Status == CampaignStatus.Deactivated);
            }

            if (VoucherCodesStatus.Generated.Equals(voucherCodesStatus))
            {
                query = query.Where(c => c.VouchersGenerated == true);
            }
            else if (VoucherCodesStatus.NotGenerated.Equals(voucherCodesStatus))
            {
                query = query.Where(c => c.VouchersGenerated == false);
            }

            if (!string.IsNullOrEmpty(voucherCode))
            {
                // The voucher check cannot be put into this query, so the filtered campaigns are
                // loaded into memory and checked with one voucher lookup per campaign.
                var campaigns = query.ToList();

                for (int i = 0; i < campaigns.Count; i++)
                {
                    if (!_customCampaignVoucherService.ExistsVoucherWithVoucherCodeFilterStringByCampaignId(voucherCode, campaigns.ElementAt(i).Id))
                    {
                        campaigns.RemoveAt(i);
                        // Steps the index back after a removal so the element that moved into this
                        // slot is not skipped. For example, with [A, B, C], removing A at i = 0
                        // sets i to -1, and the loop's increment then checks B at index 0.
                        i--;
                    }
                }

                campaigns = campaigns.OrderByDescending(c => c.CreatedAt).ToList();

                // Paging is applied to the full in-memory list after filtering and sorting, so the
                // page count reflects only campaigns with a matching voucher.
                return new PagedList<Albelio.Core.Domain.CustomCampaigns.CustomCampaign>(campaigns, pageIndex, pageSize);
            }
            else
            {
                query = query.OrderByDescending(c => c.CreatedAt);

                // The query is still unexecuted when it is passed to the paged list, with newest
                // campaigns first.
                return new PagedList<Albelio.Core.Domain.CustomCampaigns.CustomCampaign>(query, pageIndex, pageSize);
            }
        }

        /// <summary>
        /// Gets a custom campaign
        /// </summary>
        /// <param name="id">Custom campaign identifier</param>
        /// <returns>Custom campaign</returns>
        public Albelio.Core.Domain.CustomCampaigns.CustomCampaign GetCustomCampaignById(int id)
        {
            // No Deleted check is made here, so soft-deleted campaigns are returned by id as well.
            return _customCampaignRepository.GetById(id);
        }

        /// <summary>
        /// Gets custom campaigns by name, start date, end date and voucher code
        /// </summary>
        /// <param name="campaignNames">Custom campaign name list</param>
        /// <param name="startDate">Start date</param>
        /// <param name="endDate">End date</param>
        /// <param name="code">voucher code</param>
        /// <param name="deleted">Deleted</param>
        /// <returns>Custom campaign list</returns>
        public List<Albelio.Core.Domain.CustomCampaigns.CustomCampaign> GetCustomCampaignsByNameDateAndVoucherCode(List<string> campaignNames, DateTime startDate, DateTime endDate, string code, bool deleted)
        {
            var query = _customCampaignRepository.Table;

            // Passing deleted = true returns deleted and non-deleted campaigns alike; it does not
            // limit the results to deleted ones.
            if (!deleted)
            {
                query = query.Where(c => !c.Deleted);
            }

            // An inclusive overlap test. A campaign running 1 to 10 matches a range of 10 to 20,
            // because 1 <= 20 and 10 <= 10.
            query = query.Where(c => c.StartDate <= endDate && startDate <= c.EndDate);

            // A null or empty name list means no name filter at all.
            if (campaignNames != null && campaignNames.Count() > 0)
            {
                query = query.Where(c => campaignNames.Contains(c.Name));
            }


            if (!string.IsNullOrWhiteSpace(code))
            {
                // Finds vouchers whose code contains the given text anywhere, takes the campaign
                // of each, removes duplicates, and keeps only those also found by the date and
                // name query. Both sides are in-memory lists, so the result follows the voucher
                // list's order.
                return _customCampaignVoucherService.GetCustomCampaignVouchersThatContainCode(code).Select(v => v.CustomCampaign).Distinct().Intersect(query.ToList()).ToList();
            }

            return query.ToList();
        }

        /// <summary>
        /// Gets all custom campaigns with generated vouchers that intersect the given period or have not ended yet, and have the same base voucher code
        /// </summary>
        /// <param name="voucherCodeBase">voucher code base</param>
        /// <returns>Custom campaign list</returns>
        public List<Albelio.Core.Domain.CustomCampaigns.CustomCampaign> GetCustomCampaignsWithSameBaseSameOrFuturePeriod(string voucherCodeBase, DateTime startDate, DateTime endDate)
        {
            // Read once so that the whole query compares against the same day.
            var today = DateTime.Today;

            // Keeps campaigns with generated vouchers that either overlap the given period or have
            // not ended by today. Deleted campaigns are not excluded here.
            var query = _customCampaignRepository.Table.Where(c => (!(c.EndDate < startDate || c.StartDate > endDate) || c.EndDate >= today) && c.VouchersGenerated);

            if (!string.IsNullOrWhiteSpace(voucherCodeBase))
            {
                // Matches in either direction. With a given base of SUMMER, a stored base SUMMER24
                // matches because it contains the trimmed input, and a stored base SUM matches
                // because the untrimmed input contains it.
                query = query.Where(c => c.VouchersCodeBase.Contains(voucherCodeBase.Trim()) || voucherCodeBase.Contains(c.VouchersCodeBase));
            }

            // Sorting by range start lets the caller walk the existing code ranges in ascending
            // order.
            return query.OrderBy(c => c.VouchersCodeRangeStart).ToList();
        }

        /// <summary>
        /// Gets all custom campaigns that are activated and contain the given voucher code
        /// </summary>
        /// <param name="voucherCode">voucher code</param>
        /// <param name="caseInsensitive">Case insensitive</param>
        /// <returns> Custom campaign</returns>
        public List<Albelio.Core.Domain.CustomCampaigns.CustomCampaign> GetActiveCustomCampaignsForVoucherCode(string voucherCode, bool caseInsensitive)
        {
            // A campaign counts as active only while it is activated, not deleted, and today falls
            // inside its start and end dates, both ends included.
            var query = _customCampaignRepository.Table.Where(c => c.Status == CampaignStatus.Activated && c.StartDate <= DateTime.Today && DateTime.Today <= c.EndDate && !c.Deleted);

            if (!caseInsensitive)
            {
                // The full voucher code must contain the campaign's base code. For example, base
                // ABC matches voucher XABC12.
                query = query.Where(x => voucherCode.Contains(x.VouchersCodeBase));
            }
            else
            {
                // The input is upper-cased once here, and each stored base is upper-cased inside
                // the query, so letter case on either side does not matter.
                voucherCode = voucherCode.ToUpper();
                query = query.Where(x => voucherCode.Contains(x.VouchersCodeBase.ToUpper()));
            }
            return query.ToList();
        }

        /// <summary>
        /// Gets an list of custom campaign by name
        /// </summary>
        /// <param name="name">name</param>
        /// <returns>Custom Campaign list names</returns>
        public List<string> GetCustomCampaignsByName(string name)
        {
            // Substring match that also returns names of soft-deleted campaigns.
            var query = _customCampaignRepository.Table.Where(c => c.Name.Contains(name)).Select(c => c.Name);

            return query.ToList();
        }

        /// <summary>
        /// Inserts a custom campaign
        /// </summary>
        /// <param name="customCampaign">Custom campaign</param>
        public void InsertCustomCampaign(Albelio.Core.Domain.CustomCampaigns.CustomCampaign customCampaign)
        {
            if (customCampaign == null)
                throw new ArgumentNullException(nameof(customCampaign));

            // The history record is built from the campaign before the repository insert runs.
            CustomCampaignHistory history = new CustomCampaignHistory(customCampaign);

            _customCampaignRepository.Insert(customCampaign);

            // Runs only after the insert returns, so if the insert throws, no history is written.
            _customCampaignHistoryService.InsertCustomCampaignHistory(history);
        }

        /// <summary>
        /// Updates the custom campaign
        /// </summary>
        /// <param name="customCampaign">Custom campaign</param>
        public void UpdateCustomCampaign(Albelio.Core.Domain.CustomCampaigns.CustomCampaign customCampaign)
        {
            if (customCampaign == null)
                throw new ArgumentNullException(nameof(customCampaign));           

            // As with insert, the history snapshot is taken before the update, and it is saved
            // only if the repository update completes without throwing.
            CustomCampaignHistory history = new CustomCampaignHistory(customCampaign);

            _customCampaignRepository.Update(customCampaign);

            _customCampaignHistoryService.InsertCustomCampaignHistory(history);
        }
    }
}
