using Albelio.Core;
using Albelio.Core.Domain.CustomCampaigns;
using System.Collections.Generic;

namespace Albelio.Services.CustomCampaigns
{
    public partial interface ICustomCampaignVoucherService
    {
        List<CustomCampaignVoucher> GetCustomCampaignVouchersByCampaignId(int id);

        IPagedList<CustomCampaignVoucher> GetPagedCustomCampaignVouchersByCampaignId(int id, int pageIndex = 0, int pageSize = int.MaxValue);

        /// <summary>
        /// Gets a custom campaign vouchers
        /// </summary>
        /// <param name="code">Code</param>
        /// <returns>Custom campaign vouchers</returns>
        List<CustomCampaignVoucher> GetCustomCampaignVouchersThatContainCode(string code);

        /// <summary>
        /// Checks if the voucher code filter string already exists for this custom campaign
        /// </summary>
        /// <param name="voucherCodeFilterString">Voucher code string to check</param>
        /// <param name="campaignId">Custom campaign identifier</param>
        /// <returns>Boolean 1 If True</returns>
        bool ExistsVoucherWithVoucherCodeFilterStringByCampaignId(string voucherCodeFilterString, int campaignId);

        /// <summary>
        /// Gets a value indicating whether voucher code is valid
        /// </summary>
        /// <param name="customCampaignId">Custom campaign identifier</param>
        /// <param name="voucherCode">Voucher code</param>
        /// <returns>Result</returns>
        bool CheckVoucherCodeBelongsToCustomCampaignByCustomCampaignId(int customCampaignId, string voucherCode);

        /// <summary>
        /// Gets a custom campaign voucher by id and voucher code
        /// </summary>
        /// <param name="campaignId"></param>
        /// <param name="voucherCode"></param>
        /// <returns></returns>
        CustomCampaignVoucher GetCustomCampaignVoucherByCampaignIdAndVoucherCode(int campaignId, string voucherCode);

        /// <summary>
        /// Gets a custom campaign voucher by id
        /// </summary>
        /// <param name="customCampaignVoucherId"></param>
        /// <returns></returns>
        CustomCampaignVoucher GetCustomCampaignVoucherById(int customCampaignVoucherId);

        /// <summary>
        /// Inserts custom campaign voucher
        /// </summary>
        /// <param name="customCampaignVoucher">Custom campaign voucher</param>
        void InsertCustomCampaignVoucher(CustomCampaignVoucher customCampaignVoucher);

        void InsertCustomCampaignVouchers(List<CustomCampaignVoucher> customCampaignVouchers);

        /// <summary>
        /// Update custom campaign voucher
        /// </summary>
        /// <param name="customCampaignVoucher">Custom campaign voucher</param>
        void UpdateCustomCampaignVoucher(CustomCampaignVoucher customCampaignVoucher);
    }
}
