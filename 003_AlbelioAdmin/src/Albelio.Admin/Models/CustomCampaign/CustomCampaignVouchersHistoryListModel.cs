/*
 * Grid row for one use of a campaign voucher: the code, when it was used, customer and appointment
 * summaries, the final cost and a status label.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.CustomCampaign
{
    public class CustomCampaignVouchersHistoryListModel : BaseAlbelioEntityModel
    {
        [AlbelioResourceDisplayName("admin.customcampaign.voucher.fields.vouchercode")]
        public string VoucherCode { get; set; }

        /// <summary>
        /// UsedAt, CustomerInfo, AppointmentInfo and Status are plain display strings, so any
        /// formatting or combining of fields happens where the row is filled.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.CustomCampaign.Voucher.UsedAt")]
        public string UsedAt { get; set; }

        [AlbelioResourceDisplayName("Admin.CustomCampaign.Voucher.CustomerInfo")]
        public string CustomerInfo { get; set; }

        [AlbelioResourceDisplayName("Admin.CustomCampaign.Voucher.AppointmentInfo")]
        public string AppointmentInfo { get; set; }

        [AlbelioResourceDisplayName("Admin.CustomCampaign.Voucher.FinalCost")]
        public decimal FinalCost { get; set; }

        [AlbelioResourceDisplayName("Admin.CustomCampaign.Voucher.Status")]
        public string Status { get; set; }

    }
}
