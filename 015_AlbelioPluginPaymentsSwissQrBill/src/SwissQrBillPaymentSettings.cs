using Albelio.Core.Configuration;

namespace Albelio.Plugin.Payments.SwissQrBill
{
    /// <summary>
    /// Implements ISettings, so it can be stored through ISettingService in the same way the token
    /// settings save themselves. The CHF and EUR accounts each have their own creditor name and
    /// address, so the two currencies are kept as parallel field sets. Every string starts as null
    /// except the message template name.
    /// </summary>
    public class SwissQrBillPaymentSettings : ISettings
    {
        /// <summary>
        /// Gets or sets the CHF bank account
        /// </summary>
        public string AccountChf { get; set; }
        /// <summary>
        /// Gets or sets the CHF creditor name
        /// </summary>
        public string CreditorNameChf { get; set; }
        /// <summary>
        /// Gets or sets the CHF creditor street 
        /// </summary>
        public string CreditorStreetChf { get; set; }
        /// <summary>
        /// Gets or sets the CHF creditor house no
        /// </summary>
        public string CreditorHouseNoChf { get; set; }
        /// <summary>
        /// Gets or sets the CHF creditor postal code
        /// </summary>
        public string CreditorPostalCodeChf { get; set; }
        /// <summary>
        /// Gets or sets the CHF creditor town
        /// </summary>
        public string CreditorTownChf { get; set; }
        /// <summary>
        /// Gets or sets the CHF creditor country
        /// </summary>
        public string CreditorCountryChf { get; set; }
        /// <summary>
        /// Gets or sets the EUR bank account
        /// </summary>
        public string AccountEur { get; set; }
        /// <summary>
        /// Gets or sets the EUR creditor name
        /// </summary>
        public string CreditorNameEur { get; set; }
        /// <summary>
        /// Gets or sets the EUR creditor street 
        /// </summary>
        public string CreditorStreetEur { get; set; }
        /// <summary>
        /// Gets or sets the EUR creditor house no
        /// </summary>
        public string CreditorHouseNoEur { get; set; }
        /// <summary>
        /// Gets or sets the EUR creditor postal code
        /// </summary>
        public string CreditorPostalCodeEur { get; set; }
        /// <summary>
        /// Gets or sets the EUR creditor town
        /// </summary>
        public string CreditorTownEur { get; set; }
        /// <summary>
        /// Gets or sets the EUR creditor country
        /// </summary>
        public string CreditorCountryEur { get; set; }
        /// <summary>
        /// Gets or sets the payment method description
        /// </summary>
        public string PaymentMethodDescription { get; set; }

        /// <summary>
        /// Gets or sets the configuration path
        /// </summary>
        public string ConfigurationPath { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the live mode is used
        /// </summary>
        public bool Live { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to skip the payment info
        /// </summary>
        public bool SkipPaymentInfo { get; set; }

        /// <summary>
        /// Defaults to "Order.QrBill" on a new instance. Any value assigned after construction
        /// replaces it, so an empty value is kept as empty and does not fall back to this default.
        /// </summary>
        public string OrderQrBillMessageTemplateName { get; set; } = "Order.QrBill";

        /// <summary>
        /// Purchase code
        /// </summary>
        public string PurchaseCode { get; set; }

        /// <summary>
        /// Gets or sets the PDT token
        /// </summary>
        public string PdtToken { get; set; }
    }
}
