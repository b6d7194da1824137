/*
 * Configuration for the Saferpay payment plugin, exposed as plain get/set properties under the
 * ISettings contract. The properties cover account, customer and terminal identifiers, API
 * credentials, a title, a configuration path, currency, shop URL, a purchase code, a PDT token,
 * and on/off flags for live mode, reservation-only and skipping payment info.
 */
using Albelio.Core.Configuration;

namespace Albelio.Plugin.Payments.Saferpay
{
    /// <summary>
    /// Represents settings of the Saferpay payment plugin
    /// </summary>
    public class SaferpayPaymentSettings : ISettings
    {
        public string Accountid { get; set; }

        public string Customerid { get; set; }

        public string Terminalid { get; set; }

        public string ApiUsername { get; set; }

        public string ApiPassword { get; set; }

        public string Titel { get; set; }

        public string ConfigurationPath { get; set; }

        public string Currency { get; set; }

        public bool Live { get; set; }

        public string ShopUrl { get; set; }

        public bool ReservationOnly { get; set; }

        public bool SkipPaymentInfo { get; set; }

        public string PurchaseCode { get; set; }

        public string PdtToken { get; set; }
    }
}
