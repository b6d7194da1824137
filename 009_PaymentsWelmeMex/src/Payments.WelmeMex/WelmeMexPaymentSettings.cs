/*
 * Defines the stored WelmeMex settings: the API key and salt used to sign requests and check
 * returns, the transaction mode, and the gateway address PostProcessPayment posts to.
 */
using Albelio.Core.Configuration;

namespace Albelio.Plugin.Payments.WelmeMex
{
    public enum TransactMode
    {
        /// <summary>
        /// The enum names, not the numbers, are sent as the mode field; a new settings object
        /// starts at 0.
        /// </summary>
        TEST = 0,
        LIVE = 1
    }

    public class WelmeMexPaymentSettings : ISettings
    {
        public string Api_Key { get; set; }

        public string Salt { get; set; }

        public TransactMode TransactMode { get; set; }

        /// <summary>
        /// The gateway's payment request address
        /// </summary>
        public string PaymentRequestUrl { get; set; } = "https://pay.welmemex.in/v2/paymentrequest";
    }
}
