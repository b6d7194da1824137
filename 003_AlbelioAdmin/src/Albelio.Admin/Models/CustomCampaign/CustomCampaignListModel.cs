/*
 * Holds the search filters above the custom campaign list: name, voucher code, an optional date
 * range, and three dropdown selections. Each selection is an int id paired with its list of
 * SelectListItem options.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.CustomCampaign
{
    /// <summary>
    /// CustomCampaign list model
    /// </summary>
    public class CustomCampaignListModel : BaseAlbelioModel
    {
        #region Ctor

        /// <summary>
        /// Only the voucher status and applicability lists start out empty. CampaignStatusList is
        /// left for the caller to assign before the view renders it.
        /// </summary>
        public CustomCampaignListModel()
        {
            VoucherCodesStatusList = new List<SelectListItem>();
            AvailableApplicabilities = new List<SelectListItem>();
        }

        #endregion

        #region Properties

        [AlbelioResourceDisplayName("Admin.Promotions.Campaigns.List.Name")]
        public string Name { get; set; }

        [AlbelioResourceDisplayName("Admin.Promotions.Campaigns.List.Voucher")]
        public string VoucherCode { get; set; }

        [AlbelioResourceDisplayName("Admin.Promotions.Campaigns.List.StartDate")]
        [UIHint("DateNullable")]
        public DateTime? StartDate { get; set; }

        [AlbelioResourceDisplayName("Admin.Promotions.Campaigns.List.EndDate")]
        [UIHint("DateNullable")]
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Holds the id selected from VoucherCodesStatusList, that is, whether vouchers have been
        /// generated.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Promotions.Campaigns.List.Vouchersgenerated")]
        public int VoucherCodesStatusId { get; set; }

        public IList<SelectListItem> VoucherCodesStatusList { get; set; }

        /// <summary>
        /// Holds the id selected from AvailableApplicabilities.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Promotions.Campaigns.List.Applicabilities")]
        public int ApplicabilityId { get; set; }

        public IList<SelectListItem> AvailableApplicabilities { get; set; }

        /// <summary>
        /// Holds the id selected from CampaignStatusList.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Promotions.Campaigns.List.CampaignStatus")]
        public int CampaignStatusId { get; set; }
        public IList<SelectListItem> CampaignStatusList { get; set; }

        #endregion
    }
}
