/*
 * Configuration for the plugin: test flag, credentials, additional fee and gateway base addresses.
 * ApiUrl needs a trailing slash because GetTransaction is appended directly.
 */
using Albelio.Core.Configuration;

namespace Albelio.Plugin.Payments.IPay
{
    public class IPayPaymentSettings : ISettings
    {
        public bool IsTest { get; set; }

        public string SiteCode { get; set; }

        public string PrivateKey { get; set; }

        public string ApiKey { get; set; }

        public decimal AdditionalFee { get; set; }

        public bool AdditionalFeePercentage { get; set; }

        public string PaymentUrl { get; set; } = "https://pay.ozow.com/";

        public string ApiUrl { get; set; } = "https://api.ozow.com/";
    }
}
