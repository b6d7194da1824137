/*
 * Grid row for one campaign voucher, holding its id, its generated code and its one-time and used
 * flags.
 */
using Albelio.Core.Domain.CustomCampaigns;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.CustomCampaign
{
    public class CustomCampaignVoucherListModel : BaseAlbelioEntityModel
    {
        #region Properties

        [AlbelioResourceDisplayName("Admin.CustomCampaign.Voucher.Fields.ID")]
        public override int Id { get; set; }

        [AlbelioResourceDisplayName("Admin.CustomCampaign.Voucher.Fields.VoucherCode")]
        public string VoucherGeneratedCode { get; set; }

        [AlbelioResourceDisplayName("Admin.CustomCampaign.Voucher.Fields.OneTimeOnly")]
        public bool OneTimeOnly { get; set; }

        [AlbelioResourceDisplayName("Admin.CustomCampaign.Voucher.Fields.Used")]
        public bool Used { get; set; }

        #endregion

        #region Ctor

        /// <summary>
        /// A parameterless constructor, so MVC model binding can create an empty instance.
        /// </summary>
        public CustomCampaignVoucherListModel()
        {

        }

        /// <summary>
        /// Copies the four fields from the entity. The voucher is dereferenced directly, so a null
        /// argument throws NullReferenceException.
        /// </summary>
        public CustomCampaignVoucherListModel(CustomCampaignVoucher voucher)
        {
            this.Id = voucher.Id;
            this.VoucherGeneratedCode=voucher.VoucherGeneratedCode;
            this.OneTimeOnly = voucher.OneTimeOnly;
            this.Used = voucher.Used;
        }

        #endregion
    }
}
