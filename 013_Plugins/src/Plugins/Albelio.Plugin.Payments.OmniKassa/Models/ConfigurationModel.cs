/*
 * Holds the admin settings form for the OmniKassa payment plugin: URLs, merchant and key settings,
 * fee and minimum-amount values, brand lists and label texts. Through ILocalizedModel, its Locales
 * list carries ConfigurationLocalizedModel entries that repeat the tip and label fields for one
 * language each. Display names come from resource keys.
 */
using System.Web.Mvc;
using System.Collections.Generic;
using FluentValidation.Attributes;
using Albelio.Plugin.Payments.OmniKassa.Validators;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Localization;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Plugin.Payments.OmniKassa.Models
{
    /// <summary>
    /// The FluentValidation Validator attribute links this model to ConfigurationValidator, so its
    /// rules run when MVC binds and validates a posted form.
    /// </summary>
    [Validator(typeof(ConfigurationValidator))]
    public class ConfigurationModel : BaseAlbelioModel, ILocalizedModel<ConfigurationLocalizedModel>
    {
        /// <summary>
        /// Starts every collection empty rather than null, so code that reads or adds to Locales or
        /// the brand lists before they are filled needs no null checks.
        /// </summary>
        public ConfigurationModel()
        {
            Locales = new List<ConfigurationLocalizedModel>();
            AvailablePaymentMeanBrandList = new List<string>();
            CheckedPaymentMeanBrandList = new List<string>();
            ChoosenPaymentMeanBrandList = new List<string>();
        }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.URL")]
        public string OmniKassaUrl { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.TestURL")]
        public string TestOmniKassaUrl { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.MerchantID")]
        public string MerchantId { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.ReturnURL")]
        public string NormalReturnUrl { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.AutomaticResponseURL")]
        public string AutomaticResponseUrl { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.InterfaceVersion")]
        public string InterfaceVersion { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.AdditionalFee")]
        public decimal AdditionalFee { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.AdditionalFeePercentage")]
        public bool AdditionalFeePercentage { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.MinimumAmount")]
        public decimal MinimumAmount { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.SecretKey")]
        public string SecretKey { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.SecretKeyVersion")]
        public string SecretKeyVersion { get; set; }

        /// <summary>
        /// Of the three brand lists, only this one has a display name key;
        /// CheckedPaymentMeanBrandList and ChoosenPaymentMeanBrandList have no label and start
        /// empty from the constructor.
        /// </summary>
        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.PaymentMeanBrandList")]
        public List<string> AvailablePaymentMeanBrandList { get; set; }

        public List<string> CheckedPaymentMeanBrandList { get; set; }

        public List<string> ChoosenPaymentMeanBrandList { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.TestMode")]
        public bool TestMode { get; set; }

        /// <summary>
        /// AllowHtml turns off ASP.NET request validation for this property, so a posted value
        /// containing HTML markup is accepted instead of being rejected.
        /// </summary>
        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.RedirectionTipLabel")]
        [AllowHtml]
        public string RedirectionTip { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.PaymentMethodUserChoice")]
        public bool IsPaymentMethodUserChoice { get; set; }

        /// <summary>
        /// Per-language values for the tip and label fields, required by ILocalizedModel; each
        /// entry names its language through LanguageId.
        /// </summary>
        public IList<ConfigurationLocalizedModel> Locales { get; set; }

        /// <summary>
        /// Ideal through Acceptgiro are free-text fields that reuse the same resource keys as the
        /// matching properties of ConfigurationLocalizedModel.
        /// </summary>
        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.IdealLabel")]
        public string Ideal { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.VisaLabel")]
        public string Visa { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.MasterCardLabel")]
        public string MasterCard { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.MaestroLabel")]
        public string Maestro { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.MiniTixLabel")]
        public string MiniTix { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.IncassoLabel")]
        public string Incasso { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.RemboursLabel")]
        public string Rembours { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.AcceptgiroLabel")]
        public string Acceptgiro { get; set; }
    }

    /// <summary>
    /// Holds one language's values for the localizable fields of ConfigurationModel: the
    /// redirection tip and the eight labels, with the same names and resource keys.
    /// </summary>
    public class ConfigurationLocalizedModel : ILocalizedModelLocal
    {

        /// <summary>
        /// Identifies the language these values belong to; nothing here constrains it, so an unset
        /// instance has 0.
        /// </summary>
        public int LanguageId { get; set; }

        /// <summary>
        /// AllowHtml is repeated here because request validation is checked per property, so this
        /// tip also accepts markup.
        /// </summary>
        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.RedirectionTipLabel")]
        [AllowHtml]
        public string RedirectionTip { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.IdealLabel")]
        public string Ideal { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.VisaLabel")]
        public string Visa { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.MasterCardLabel")]
        public string MasterCard { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.MaestroLabel")]
        public string Maestro { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.MiniTixLabel")]
        public string MiniTix { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.IncassoLabel")]
        public string Incasso { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.RemboursLabel")]
        public string Rembours { get; set; }

        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.Admin.AcceptgiroLabel")]
        public string Acceptgiro { get; set; }
    }
}
