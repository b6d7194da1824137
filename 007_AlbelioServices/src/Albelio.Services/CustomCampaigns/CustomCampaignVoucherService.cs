using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.CustomCampaigns;

namespace Albelio.Services.CustomCampaigns
{
    /// <summary>
    /// Custom campaign voucher service
    /// </summary>
    public class CustomCampaignVoucherService : ICustomCampaignVoucherService
    {
        /// <summary>
        /// Vouchers are read and written only through this repository; no entity events are
        /// published here, unlike the customer work service.
        /// </summary>
        private readonly IRepository<CustomCampaignVoucher> _customCampaignVoucherRepository;

        #region constructor

        public CustomCampaignVoucherService(IRepository<CustomCampaignVoucher> customCampaignVoucherRepository)
        {
            this._customCampaignVoucherRepository = customCampaignVoucherRepository;
        }

        #endregion

        /// <summary>
        /// Returns every voucher of the campaign, unpaged and unordered. An unknown id gives an
        /// empty list.
        /// </summary>
        public List<CustomCampaignVoucher> GetCustomCampaignVouchersByCampaignId(int id)
        {
            return _customCampaignVoucherRepository.Table.Where(c => c.CustomCampaignId == id).ToList();
        }

        /// <summary>
        /// Gets an custom campaign voucher list containing the code given
        /// </summary>
        /// <param name="code">voucher code</param>
        /// <returns> Custom Campaign Voucher list</returns>
        public List<CustomCampaignVoucher> GetCustomCampaignVouchersThatContainCode(string code)
        {
            // Substring match across all campaigns, so "AB" also matches "XAB1" and "AB99". The
            // code is used as given, without trimming.
            return _customCampaignVoucherRepository.Table.Where(c => c.VoucherGeneratedCode.Contains(code)).ToList();
        }

        /// <summary>
        /// Gets a paginated custom campaign voucher list queried by the given campaign id
        /// </summary>
        /// <param name="campaignId">Campaign id</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>PagedList<CustomCampaignVoucher></returns>
        public IPagedList<CustomCampaignVoucher> GetPagedCustomCampaignVouchersByCampaignId(
            int campaignId, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            // Paging needs a fixed order; ordering by Id keeps each page's contents stable between
            // calls.
            var query = _customCampaignVoucherRepository.Table.Where(v => v.CustomCampaignId == campaignId).OrderBy(v => v.Id);

            // The default pageSize of int.MaxValue returns the whole campaign as one page.
            return new PagedList<CustomCampaignVoucher>(query, pageIndex, pageSize);
        }

        /// <summary>
        /// Gets if there is any custom voucher code with given campaign id that contains the code filter given
        /// </summary>
        /// <param name="voucherCodeFilterString">voucher code filter string</param>
        /// <param name="campaignId">campaign id</param>
        /// <returns>"Exists Custom Campaign Voucher"</returns>
        public bool ExistsVoucherWithVoucherCodeFilterStringByCampaignId(string voucherCodeFilterString, int campaignId)
        {
            // Only the filter is trimmed, not the stored codes. This is a partial match, so a
            // short filter matches many codes.
            return _customCampaignVoucherRepository.Table.Any(v => v.CustomCampaignId == campaignId && v.VoucherGeneratedCode.Contains(voucherCodeFilterString.Trim()));
        }

        /// <summary>
        /// Checks if a voucher code belongs to a campaign couple
        /// </summary>
        /// <param name="customCampaignId">Custom campaign identifier</param>
        /// <param name="voucherCode">Voucher code</param>
        /// <returns>Bool</returns>
        public bool CheckVoucherCodeBelongsToCustomCampaignByCustomCampaignId(int customCampaignId, string voucherCode)
        {
            // Both sides are trimmed and compared whole, so " AB12 " matches a stored "AB12" but
            // "AB1" does not.
            var query = _customCampaignVoucherRepository.Table.Any(c => c.CustomCampaignId == customCampaignId && c.VoucherGeneratedCode.Trim().Equals(voucherCode.Trim()));

            return query;
        }

        /// <summary>
        /// Retrieves a custom campaign voucher based on campaign id and voucher code given
        /// </summary>
        /// <param name="campaignId">campaign id</param>
        /// <param name="voucherCode">Voucher code</param>
        /// <returns>Custom campaign voucher</returns>
        public CustomCampaignVoucher GetCustomCampaignVoucherByCampaignIdAndVoucherCode(
            int campaignId, string voucherCode)
        {
            // Uses the same trimmed match as the check above. Returns null when nothing matches,
            // and the first row if a code repeats within the campaign.
            return _customCampaignVoucherRepository.Table.FirstOrDefault(c => c.CustomCampaignId == campaignId && c.VoucherGeneratedCode.Trim().Equals(voucherCode.Trim()));
        }

        /// <summary>
        /// Retrieves a custom campaign voucher using its id
        /// </summary>
        /// <param name="customCampaignVoucherId">Custom campaign voucher identifier</param>
        /// <returns>Custom campaign voucher</returns>
        public CustomCampaignVoucher GetCustomCampaignVoucherById(int customCampaignVoucherId)
        {
            // Returns null for an unknown id.
            return _customCampaignVoucherRepository.Table.FirstOrDefault(c => c.Id == customCampaignVoucherId);
        }

        /// <summary>
        /// Inserts a custom campaign vouchers list
        /// </summary>
        /// <param name="customCampaignVouchers">Custom campaign vouchers</param>
        public void InsertCustomCampaignVouchers(List<CustomCampaignVoucher> customCampaignVouchers)
        {
            // An empty list is rejected too, with the same ArgumentNullException as a null list.
            if (customCampaignVouchers == null || customCampaignVouchers.Count() == 0)
                throw new ArgumentNullException(nameof(customCampaignVouchers));

            // The whole list goes to the repository in one call.
            _customCampaignVoucherRepository.Insert(customCampaignVouchers);
        }

        /// <summary>
        /// Inserts a custom campaign voucher
        /// </summary>
        /// <param name="customCampaignVoucher">Custom campaign voucher</param>
        public void InsertCustomCampaignVoucher(CustomCampaignVoucher customCampaignVoucher)
        {
            if (customCampaignVoucher == null)
                throw new ArgumentNullException(nameof(customCampaignVoucher));            

            _customCampaignVoucherRepository.Insert(customCampaignVoucher);
        }

        /// <summary>
        /// Updates a custom campaign voucher
        /// </summary>
        /// <param name="customCampaignVoucher">Custom campaign voucher</param>
        public void UpdateCustomCampaignVoucher(CustomCampaignVoucher customCampaignVoucher)
        {
            if (customCampaignVoucher == null)
                throw new ArgumentNullException(nameof(customCampaignVoucher));            

            _customCampaignVoucherRepository.Update(customCampaignVoucher);
        }
    }
}
