/*
 * Holds the values shown and edited on a settings form for a Swiss QR-bill payment plugin: license
 * status, validation results for each currency, creditor account and address data for CHF and EUR,
 * and general options. Each editable value carries a display-name resource key and sits beside a
 * bool of the same name with the suffix _OverrideForStore, so the two move together through model
 * binding. The status and validation members have neither a resource key nor such a flag.
 */
using Albelio.Web.Framework.Models;
using Albelio.Web.Framework.Mvc.ModelBinding;

namespace Albelio.Plugin.Payments.SwissQrBill.Models;

/// <summary>
/// Declared as a record that derives from BaseAlbelioModel, so two instances compare equal by their
/// property values rather than by reference.
/// </summary>
public record ConfigurationModel : BaseAlbelioModel
{
    /// <summary>
    /// License status members; the three strings are null until they are assigned.
    /// </summary>
    public bool LicenseIsValid { get; set; }
    public string LicenseError { get; set; }
    public string LicensedStoreUrl { get; set; }
    public string CurrentStoreUrl { get; set; }
    /// <summary>
    /// A plain int with no companion flag; it stays 0 when it is never set.
    /// </summary>
    public int ActiveStoreScopeConfiguration { get; set; }

    /// <summary>
    /// Each currency's validation result is a bool paired with a message, kept apart from the
    /// creditor fields it describes.
    /// </summary>
    public bool ChfIsValid { get; set; }
    public string ChfValidationError { get; set; }
    public bool EurIsValid { get; set; }
    public string EurValidationError { get; set; }

    /// <summary>
    /// CHF creditor block: account, name, street, house number, postal code, town and country,
    /// seven strings, each followed by its override flag.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Payments.SwissQrBill.Fields.AccountChf")]
    public string AccountChf { get; set; }
    public bool AccountChf_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Payments.SwissQrBill.Fields.CreditorNameChf")]
    public string CreditorNameChf { get; set; }
    public bool CreditorNameChf_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Payments.SwissQrBill.Fields.CreditorStreetChf")]
    public string CreditorStreetChf { get; set; }
    public bool CreditorStreetChf_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Payments.SwissQrBill.Fields.CreditorHouseNoChf")]
    public string CreditorHouseNoChf { get; set; }
    public bool CreditorHouseNoChf_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Payments.SwissQrBill.Fields.CreditorPostalCodeChf")]
    public string CreditorPostalCodeChf { get; set; }
    public bool CreditorPostalCodeChf_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Payments.SwissQrBill.Fields.CreditorTownChf")]
    public string CreditorTownChf { get; set; }
    public bool CreditorTownChf_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Payments.SwissQrBill.Fields.CreditorCountryChf")]
    public string CreditorCountryChf { get; set; }
    public bool CreditorCountryChf_OverrideForStore { get; set; }

    /// <summary>
    /// Mirrors the CHF block with Eur suffixes, so a field added to one currency needs its twin
    /// here and its own resource key.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Payments.SwissQrBill.Fields.AccountEur")]
    public string AccountEur { get; set; }
    public bool AccountEur_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Payments.SwissQrBill.Fields.CreditorNameEur")]
    public string CreditorNameEur { get; set; }
    public bool CreditorNameEur_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Payments.SwissQrBill.Fields.CreditorStreetEur")]
    public string CreditorStreetEur { get; set; }
    public bool CreditorStreetEur_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Payments.SwissQrBill.Fields.CreditorHouseNoEur")]
    public string CreditorHouseNoEur { get; set; }
    public bool CreditorHouseNoEur_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Payments.SwissQrBill.Fields.CreditorPostalCodeEur")]
    public string CreditorPostalCodeEur { get; set; }
    public bool CreditorPostalCodeEur_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Payments.SwissQrBill.Fields.CreditorTownEur")]
    public string CreditorTownEur { get; set; }
    public bool CreditorTownEur_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Payments.SwissQrBill.Fields.CreditorCountryEur")]
    public string CreditorCountryEur { get; set; }
    public bool CreditorCountryEur_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Payments.SwissQrBill.Fields.PaymentMethodDescription")]
    public string PaymentMethodDescription { get; set; }
    public bool PaymentMethodDescription_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Payments.SwissQrBill.Fields.ConfigurationPath")]
    public string ConfigurationPath { get; set; }
    public bool ConfigurationPath_OverrideForStore { get; set; }

    /// <summary>
    /// Live and SkipPaymentInfo are bools, so they default to false, while the string settings
    /// default to null.
    /// </summary>
    [AlbelioResourceDisplayName("Plugins.Payments.SwissQrBill.Fields.Live")]
    public bool Live { get; set; }
    public bool Live_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Payments.SwissQrBill.Fields.SkipPaymentInfo")]
    public bool SkipPaymentInfo { get; set; }
    public bool SkipPaymentInfo_OverrideForStore { get; set; }

    [AlbelioResourceDisplayName("Plugins.Payments.SwissQrBill.Fields.PurchaseCode")]
    public string PurchaseCode { get; set; }

    /// <summary>
    /// Override flag for PurchaseCode, set apart by a blank line but paired the same way as every
    /// other setting.
    /// </summary>
    public bool PurchaseCode_OverrideForStore { get; set; }
}
