/*
 * View model for the admin configuration form. Each editable setting carries a display-name
 * resource key added in Install and a matching _OverrideForStore flag. The gateway payment and API
 * addresses are not part of the model.
 */
using Albelio.Web.Framework.Models;
using Albelio.Web.Framework.Mvc.ModelBinding;

namespace Albelio.Plugin.Payments.IPay.Models
{
    public record ConfigurationModel : BaseAlbelioModel
    {

        /// <summary>
        /// Id of the store scope being edited, to which the override flags refer.
        /// </summary>
        public int ActiveStoreScopeConfiguration { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.IPay.Fields.IsTest")]
        public bool IsTest { get; set; }
        /// <summary>
        /// Each override flag pairs with the setting whose name it starts with.
        /// </summary>
        public bool IsTest_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.IPay.Fields.SiteCode")]
        public string SiteCode { get; set; }
        public bool SiteCode_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.IPay.Fields.PrivateKey")]
        public string PrivateKey { get; set; }
        public bool PrivateKey_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.IPay.Fields.ApiKey")]
        public string ApiKey { get; set; }
        public bool ApiKey_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.IPay.Fields.AdditionalFee")]
        public decimal AdditionalFee { get; set; }
        public bool AdditionalFee_OverrideForStore { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.IPay.Fields.AdditionalFeePercentage")]
        public bool AdditionalFeePercentage { get; set; }
        public bool AdditionalFeePercentage_OverrideForStore { get; set; }
    }
}
