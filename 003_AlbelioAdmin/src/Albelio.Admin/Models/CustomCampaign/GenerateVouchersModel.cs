/*
 * Input for generating vouchers for one campaign. It holds how many to make, the method, one-time
 * use, unlimited, and case options, plus an optional personalised code.
 */
using System.ComponentModel.DataAnnotations;
using Albelio.Core.Domain.CustomCampaigns;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.CustomCampaign
{
    /// <summary>
    /// Represents a generate vouchers model
    /// </summary>
    public class GenerateVouchersModel : BaseAlbelioEntityModel
    {
        #region Properties

        /// <summary>
        /// Identifies the campaign that gets the vouchers.
        /// </summary>
        public int CampaignId { get; set; }

        [AlbelioResourceDisplayName("Admin.CustomCampaign.GenerateVouchers.Volume")]
        [UIHint("Int32Nullable")]
        public int? Volume { get; set; }

        /// <summary>
        /// Starts at None, so a method must be chosen explicitly.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.CustomCampaign.GenerateVouchers.Method")]
        public GenerateVouchersMethod Method { get; set; } = GenerateVouchersMethod.None;

        [AlbelioResourceDisplayName("Admin.CustomCampaign.GenerateVouchers.OneTimeOnly")]
        public bool OneTimeOnly { get; set; } = false;
        public bool Unlimited { get; set; }
        public string PersonalizedCode { get; set; }
        /// <summary>
        /// Defaults to true, so codes are case-insensitive unless this is cleared.
        /// </summary>
        public bool CaseInsensitive { get; set; } = true; 
        #endregion
    }
}
