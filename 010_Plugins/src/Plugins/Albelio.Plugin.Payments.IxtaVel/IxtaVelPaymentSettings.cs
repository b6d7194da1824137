using Albelio.Core.Configuration;

namespace Albelio.Plugin.Payments.IxtaVel
{
    /// <summary>
    /// Represents settings of the IxtaVel payment plugin
    /// </summary>
    public class IxtaVelPaymentSettings : ISettings
    {
        public string Api_Key { get; set; }
    
        public string Salt { get; set; }

        public TransactMode TransactMode { get; set; }

        /// <summary>
        /// The gateway's payment request address
        /// </summary>
        public string PaymentRequestUrl { get; set; } = "https://biz.ixtavel.com/v2/paymentrequest";

    }
}
