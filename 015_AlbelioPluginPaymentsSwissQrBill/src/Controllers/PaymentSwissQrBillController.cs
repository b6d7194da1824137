/*
 * Serves the admin settings page of the Swiss QR bill payment method and a storefront action that
 * cancels and re-orders a pending order. The GET Configure loads the settings for the active store
 * scope and copies them into a ConfigurationModel. It marks per-store overrides when one store is
 * chosen, then adds diagnostics from ISwissQrService.ValidateCreditor for the CHF and EUR
 * creditors and from the license service. The POST Configure writes the model back through the
 * setting service, clears the setting cache, runs license validation again and redirects to the
 * GET, so the page is rebuilt from the stored settings. CancelOrder takes one order of the current
 * customer in the current store, checks that it is an unshipped, still pending order of this
 * payment method, then cancels, deletes and re-orders it through the order processing service.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Albelio.Core;
using Albelio.Plugin.Payments.SwissQrBill.Models;
using Albelio.Services.Configuration;
using Albelio.Services.Orders;
using Albelio.Services.Payments;
using Albelio.Services.Security;
using Albelio.Services.Stores;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Mvc.Filters;

namespace Albelio.Plugin.Payments.SwissQrBill.Controllers
{
    /// <summary>
    /// The admin actions are limited by AuthorizeAdmin plus a ManagePaymentMethods permission
    /// check, while CancelOrder has no attribute and relies on its own ownership and status checks.
    /// </summary>
    public class PaymentSwissQrBillController : BasePaymentController
    {
        #region Fields

        private readonly IWorkContext _workContext;
        private readonly IStoreService _storeService;
        private readonly ISettingService _settingService;
        private readonly IPaymentService _paymentService;
        private readonly IOrderService _orderService;
        private readonly IOrderProcessingService _orderProcessingService;
        private readonly IPermissionService _permissionService;
        private readonly Albelio.Services.Common.IGenericAttributeService _genericAttributeService;
        private readonly Albelio.Services.Localization.ILocalizationService _localizationService;
        private readonly IStoreContext _storeContext;
        private readonly Albelio.Services.Logging.ILogger _logger;
        private readonly Albelio.Services.Messages.INotificationService _notificationService;
        private readonly IWebHelper _webHelper;
        private readonly Albelio.Core.Domain.Payments.PaymentSettings _paymentSettings;
        /// <summary>
        /// Neither Configure action reads this injected settings object; both load a fresh copy for
        /// the active store scope through the setting service.
        /// </summary>
        private readonly SwissQrBillPaymentSettings _SwissQrBillPaymentSettings;
        private readonly Albelio.Core.Domain.Orders.ShoppingCartSettings _shoppingCartSettings;
        /// <summary>
        /// Configure shows this service's validation result, and the POST calls it again right
        /// after saving.
        /// </summary>
        private readonly ISwissQrBillLicenseService _licenseService;
        /// <summary>
        /// Provides ValidateCreditor, which Configure runs separately for the CHF and EUR creditor
        /// data.
        /// </summary>
        private readonly ISwissQrService _swissQrService;

        #endregion

        #region Ctor

        /// <summary>
        /// The two plugin services come from the scoped registrations in AlbelioStartup; everything
        /// else is supplied by the platform's container.
        /// </summary>
        public PaymentSwissQrBillController(
            IWorkContext workContext,
            IStoreService storeService,
            ISettingService settingService,
            IPaymentService paymentService,
            IOrderService orderService,
            IOrderProcessingService orderProcessingService,
            IPermissionService permissionService,
            Albelio.Services.Common.IGenericAttributeService genericAttributeService,
            Albelio.Services.Localization.ILocalizationService localizationService,
            IStoreContext storeContext,
            Albelio.Services.Logging.ILogger logger,
            Albelio.Services.Messages.INotificationService notificationService,
            IWebHelper webHelper,
            Albelio.Core.Domain.Payments.PaymentSettings paymentSettings,
            SwissQrBillPaymentSettings SwissQrBillPaymentSettings,
            Albelio.Core.Domain.Orders.ShoppingCartSettings shoppingCartSettings,
            ISwissQrBillLicenseService licenseService,
            ISwissQrService swissQrService
        )
        {
            _workContext = workContext;
            _storeService = storeService;
            _settingService = settingService;
            _paymentService = paymentService;
            _orderService = orderService;
            _orderProcessingService = orderProcessingService;
            _permissionService = permissionService;
            _genericAttributeService = genericAttributeService;
            _localizationService = localizationService;
            _storeContext = storeContext;
            _logger = logger;
            _notificationService = notificationService;
            _webHelper = webHelper;
            _paymentSettings = paymentSettings;
            _SwissQrBillPaymentSettings = SwissQrBillPaymentSettings;
            _shoppingCartSettings = shoppingCartSettings;
            _licenseService = licenseService;
            _swissQrService = swissQrService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Admin-only GET that builds the settings form; the POST also calls it to re-render the
        /// page when the model state is invalid.
        /// </summary>
        [AuthorizeAdmin]
        [Area(AreaNames.Admin)]
        public async Task<IActionResult> Configure()
        {
            // The attributes alone are not enough, because this check also requires the
            // ManagePaymentMethods permission and returns the access-denied view without it.
            if (!await _permissionService.AuthorizeAsync(StandardPermissionProvider.ManagePaymentMethods))
                return AccessDeniedView();

            // A scope above 0 selects a single store, and only then are the override flags filled
            // below; with scope 0 they keep the model's defaults.
            var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            var cfg = await _settingService.LoadSettingAsync<SwissQrBillPaymentSettings>(storeScope);

            // map settings -> model
            var model = new ConfigurationModel
            {
                AccountChf = cfg.AccountChf,
                CreditorNameChf = cfg.CreditorNameChf,
                CreditorStreetChf = cfg.CreditorStreetChf,
                CreditorHouseNoChf = cfg.CreditorHouseNoChf,
                CreditorPostalCodeChf = cfg.CreditorPostalCodeChf,
                CreditorTownChf = cfg.CreditorTownChf,
                CreditorCountryChf = cfg.CreditorCountryChf,

                AccountEur = cfg.AccountEur,
                CreditorNameEur = cfg.CreditorNameEur,
                CreditorStreetEur = cfg.CreditorStreetEur,
                CreditorHouseNoEur = cfg.CreditorHouseNoEur,
                CreditorPostalCodeEur = cfg.CreditorPostalCodeEur,
                CreditorTownEur = cfg.CreditorTownEur,
                CreditorCountryEur = cfg.CreditorCountryEur,

                PaymentMethodDescription = cfg.PaymentMethodDescription,
                ConfigurationPath = cfg.ConfigurationPath,
                Live = cfg.Live,
                SkipPaymentInfo = cfg.SkipPaymentInfo,
                PurchaseCode = cfg.PurchaseCode,

                ActiveStoreScopeConfiguration = storeScope
            };

            // Per-Store overrides
            if (storeScope > 0)
            {
                // For each of the 19 settings, SettingExistsAsync reports whether a value is
                // stored under this store scope, which the view uses for its override checkboxes;
                // the order follows the mapping above.
                model.AccountChf_OverrideForStore = await _settingService.SettingExistsAsync(cfg, x => x.AccountChf, storeScope);
                model.CreditorNameChf_OverrideForStore = await _settingService.SettingExistsAsync(cfg, x => x.CreditorNameChf, storeScope);
                model.CreditorStreetChf_OverrideForStore = await _settingService.SettingExistsAsync(cfg, x => x.CreditorStreetChf, storeScope);
                model.CreditorHouseNoChf_OverrideForStore = await _settingService.SettingExistsAsync(cfg, x => x.CreditorHouseNoChf, storeScope);
                model.CreditorPostalCodeChf_OverrideForStore = await _settingService.SettingExistsAsync(cfg, x => x.CreditorPostalCodeChf, storeScope);
                model.CreditorTownChf_OverrideForStore = await _settingService.SettingExistsAsync(cfg, x => x.CreditorTownChf, storeScope);
                model.CreditorCountryChf_OverrideForStore = await _settingService.SettingExistsAsync(cfg, x => x.CreditorCountryChf, storeScope);

                // The same seven checks are repeated for the EUR creditor fields.
                model.AccountEur_OverrideForStore = await _settingService.SettingExistsAsync(cfg, x => x.AccountEur, storeScope);
                model.CreditorNameEur_OverrideForStore = await _settingService.SettingExistsAsync(cfg, x => x.CreditorNameEur, storeScope);
                model.CreditorStreetEur_OverrideForStore = await _settingService.SettingExistsAsync(cfg, x => x.CreditorStreetEur, storeScope);
                model.CreditorHouseNoEur_OverrideForStore = await _settingService.SettingExistsAsync(cfg, x => x.CreditorHouseNoEur, storeScope);
                model.CreditorPostalCodeEur_OverrideForStore = await _settingService.SettingExistsAsync(cfg, x => x.CreditorPostalCodeEur, storeScope);
                model.CreditorTownEur_OverrideForStore = await _settingService.SettingExistsAsync(cfg, x => x.CreditorTownEur, storeScope);
                model.CreditorCountryEur_OverrideForStore = await _settingService.SettingExistsAsync(cfg, x => x.CreditorCountryEur, storeScope);

                model.PaymentMethodDescription_OverrideForStore = await _settingService.SettingExistsAsync(cfg, x => x.PaymentMethodDescription, storeScope);
                model.ConfigurationPath_OverrideForStore = await _settingService.SettingExistsAsync(cfg, x => x.ConfigurationPath, storeScope);
                model.Live_OverrideForStore = await _settingService.SettingExistsAsync(cfg, x => x.Live, storeScope);
                model.SkipPaymentInfo_OverrideForStore = await _settingService.SettingExistsAsync(cfg, x => x.SkipPaymentInfo, storeScope);
                model.PurchaseCode_OverrideForStore = await _settingService.SettingExistsAsync(cfg, x => x.PurchaseCode, storeScope);
            }

            // local Diagnose/Lizenz
            {
                // CHF / EUR basic checks (non-QR + Country)
                model.ChfIsValid = _swissQrService.ValidateCreditor(
                    "CHF", model.AccountChf, model.CreditorNameChf, model.CreditorStreetChf, model.CreditorHouseNoChf,
                    model.CreditorPostalCodeChf, model.CreditorTownChf, model.CreditorCountryChf, out var chfErr);
                // ValidateCreditor receives the values just copied from the stored settings, so
                // the diagnostics describe what is saved for this scope, not unsaved form input.
                model.ChfValidationError = chfErr;

                // EUR is checked on its own with its own fields, so one currency can pass while
                // the other fails.
                model.EurIsValid = _swissQrService.ValidateCreditor(
                    "EUR", model.AccountEur, model.CreditorNameEur, model.CreditorStreetEur, model.CreditorHouseNoEur,
                    model.CreditorPostalCodeEur, model.CreditorTownEur, model.CreditorCountryEur, out var eurErr);
                model.EurValidationError = eurErr;

                // License
                var (ok, err) = await _licenseService.ValidateAsync();
                // The error part of the tuple may be null, so it is replaced with an empty string
                // and the view never receives null.
                model.LicenseIsValid = ok;
                model.LicenseError = err ?? string.Empty;

                // Store-URL
                var store = await _storeContext.GetCurrentStoreAsync();
                // The null-conditional access plus the fallback turns both a missing store and a
                // missing URL into an empty string.
                model.CurrentStoreUrl = store?.Url ?? string.Empty;
            }

            // The absolute view path is resolved directly, without relying on the controller's
            // area or the default view locations.
            return View("~/Plugins/Payments.SwissQrBill/Views/Configure.cshtml", model);
        }

        /// <summary>
        /// The POST repeats the permission check, because a form post reaches this action without
        /// passing through the GET.
        /// </summary>
        [HttpPost]
        [AuthorizeAdmin]
        [Area(AreaNames.Admin)]
        public async Task<IActionResult> Configure(ConfigurationModel model)
        {
            if (!await _permissionService.AuthorizeAsync(StandardPermissionProvider.ManagePaymentMethods))
                return AccessDeniedView();

            // When the input is invalid, nothing is saved and the GET's result is returned; that
            // result rebuilds the model from the stored settings, so the submitted values are not
            // shown again.
            if (!ModelState.IsValid)
                return await Configure();

            // The settings are loaded for the same scope before being overwritten, so any property
            // the form does not carry keeps its stored value.
            var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            var cfg = await _settingService.LoadSettingAsync<SwissQrBillPaymentSettings>(storeScope);

            // model -> settings
            cfg.AccountChf = model.AccountChf;
            cfg.CreditorNameChf = model.CreditorNameChf;
            cfg.CreditorStreetChf = model.CreditorStreetChf;
            cfg.CreditorHouseNoChf = model.CreditorHouseNoChf;
            cfg.CreditorPostalCodeChf = model.CreditorPostalCodeChf;
            cfg.CreditorTownChf = model.CreditorTownChf;
            cfg.CreditorCountryChf = model.CreditorCountryChf;

            cfg.AccountEur = model.AccountEur;
            cfg.CreditorNameEur = model.CreditorNameEur;
            cfg.CreditorStreetEur = model.CreditorStreetEur;
            cfg.CreditorHouseNoEur = model.CreditorHouseNoEur;
            cfg.CreditorPostalCodeEur = model.CreditorPostalCodeEur;
            cfg.CreditorTownEur = model.CreditorTownEur;
            cfg.CreditorCountryEur = model.CreditorCountryEur;

            cfg.PaymentMethodDescription = model.PaymentMethodDescription;
            cfg.ConfigurationPath = model.ConfigurationPath;
            cfg.Live = model.Live;
            cfg.SkipPaymentInfo = model.SkipPaymentInfo;
            cfg.PurchaseCode = model.PurchaseCode;

            // Each of the 19 settings is saved with its override flag and the scope; every call
            // passes false as the last argument, and the cache is cleared once after the whole
            // batch.
            await _settingService.SaveSettingOverridablePerStoreAsync(cfg, x => x.AccountChf, model.AccountChf_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(cfg, x => x.CreditorNameChf, model.CreditorNameChf_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(cfg, x => x.CreditorStreetChf, model.CreditorStreetChf_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(cfg, x => x.CreditorHouseNoChf, model.CreditorHouseNoChf_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(cfg, x => x.CreditorPostalCodeChf, model.CreditorPostalCodeChf_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(cfg, x => x.CreditorTownChf, model.CreditorTownChf_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(cfg, x => x.CreditorCountryChf, model.CreditorCountryChf_OverrideForStore, storeScope, false);

            await _settingService.SaveSettingOverridablePerStoreAsync(cfg, x => x.AccountEur, model.AccountEur_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(cfg, x => x.CreditorNameEur, model.CreditorNameEur_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(cfg, x => x.CreditorStreetEur, model.CreditorStreetEur_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(cfg, x => x.CreditorHouseNoEur, model.CreditorHouseNoEur_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(cfg, x => x.CreditorPostalCodeEur, model.CreditorPostalCodeEur_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(cfg, x => x.CreditorTownEur, model.CreditorTownEur_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(cfg, x => x.CreditorCountryEur, model.CreditorCountryEur_OverrideForStore, storeScope, false);

            await _settingService.SaveSettingOverridablePerStoreAsync(cfg, x => x.PaymentMethodDescription, model.PaymentMethodDescription_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(cfg, x => x.ConfigurationPath, model.ConfigurationPath_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(cfg, x => x.Live, model.Live_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(cfg, x => x.SkipPaymentInfo, model.SkipPaymentInfo_OverrideForStore, storeScope, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(cfg, x => x.PurchaseCode, model.PurchaseCode_OverrideForStore, storeScope, false);

            // Clearing the cache after all saves lets the next LoadSettingAsync, such as the one
            // in the redirected GET, read the new values.
            await _settingService.ClearCacheAsync();
            ModelState.Clear();

            _notificationService.SuccessNotification(await _localizationService.GetResourceAsync("Admin.Plugins.Saved"));

            // Lizenz direkt nach dem Speichern prüfen
            await _licenseService.ValidateAsync();

            // A refresh after the redirect repeats the GET instead of resubmitting the form. The
            // license result from just above is not used here, since the GET validates and
            // displays it again. storeScope is passed as a route value, but the GET takes no
            // parameters and reads the scope from the store context.
            return RedirectToAction("Configure", new { storeScope });
        }

        /// <summary>
        /// This storefront action returns Challenge in every case except a qualifying order of the
        /// current customer, and for that order it ends on the shopping cart.
        /// </summary>
        public async Task<ActionResult> CancelOrder()
        {
            // The search filters by current store and customer with no status filters and a page
            // size of 1, so at most one order is examined; which one depends on the search's
            // ordering.
            var order = (await _orderService.SearchOrdersAsync(
                    storeId: (await _storeContext.GetCurrentStoreAsync()).Id,
                    customerId: (await _workContext.GetCurrentCustomerAsync()).Id,
                    osIds: null,
                    psIds: null,
                    ssIds: null,
                    pageSize: 1))
                .FirstOrDefault();

            // Challenge is returned when the search finds nothing, when the order is flagged as
            // deleted, or when its customer id differs from the current customer's.
            if (order == null || order.Deleted || (await _workContext.GetCurrentCustomerAsync()).Id != order.CustomerId)
                return Challenge();

            // Only orders paid with Payments.SwissQrBill (compared case-insensitively) qualify,
            // and only while the payment status is Pending and the order is not Shipped,
            // PartiallyShipped or Delivered; a Pending order that is PartiallyShipped is refused,
            // and so is any order whose payment status is not Pending.
            if (!string.Equals(order.PaymentMethodSystemName, "Payments.SwissQrBill", StringComparison.OrdinalIgnoreCase)
                || order.PaymentStatus != Albelio.Core.Domain.Payments.PaymentStatus.Pending
                || order.ShippingStatus == Albelio.Core.Domain.Shipping.ShippingStatus.Shipped
                || order.ShippingStatus == Albelio.Core.Domain.Shipping.ShippingStatus.PartiallyShipped
                || order.ShippingStatus == Albelio.Core.Domain.Shipping.ShippingStatus.Delivered)
                return Challenge();

            // Storno + löschen + direkt neu bestellen
            await _orderProcessingService.CancelOrderAsync(order, true);
            // The three calls run in this order. The order is cancelled first, then deleted, and
            // ReOrderAsync still receives the same in-memory order object afterwards.
            await _orderProcessingService.DeleteOrderAsync(order);
            await _orderProcessingService.ReOrderAsync(order);

            // After the re-order, the customer is sent to the named ShoppingCart route.
            return RedirectToRoute("ShoppingCart");
        }

        #endregion

        #region Private

        /// <summary>
        /// Validiert die Kreditorendaten mit der SwissQRBill-.NET-Bibliothek,
        /// indem eine Testrechnung erzeugt wird.
        /// </summary>
        private (bool ok, string error) ValidateWithSwissQrBillLib(
            string currency,
            string account,
            string name,
            string street,
            string houseNo,
            string postalCode,
            string town,
            string countryCode)
        {
            // Normalisieren / trimmen
            countryCode = (countryCode ?? string.Empty).Trim().ToUpperInvariant();

            // The country is trimmed and upper-cased first, so " li" passes as LI, while "de"
            // becomes "DE" and fails with a message that shows 'DE'; null fails in the same way.
            if (countryCode != "CH" && countryCode != "LI")
                return (false, $"CreditorCountry muss CH oder LI sein (aktuell: '{countryCode}').");

            // The Codecrete SwissQRBill library does the validation, so any exception thrown while
            // building or generating the sample bill becomes a false result instead of
            // propagating.
            try
            {
                // Only the account, the currency and the creditor address come from the arguments.
                // The amount of 1.00, the debtor, the format and the message are fixed, so the
                // result depends on the creditor values. The country is normalized a second time
                // here, which gives the same value as above.
                var bill = new Codecrete.SwissQRBill.Generator.Bill
                {
                    Account = account?.Trim(),
                    Currency = currency,              // "CHF" oder "EUR"
                    Amount = 1.00m,                   // Minimalbetrag, ohne reale Zahlung zu triggern
                    Creditor = new Codecrete.SwissQRBill.Generator.Address
                    {
                        Name = name?.Trim(),
                        Street = street?.Trim(),
                        HouseNo = houseNo?.Trim(),
                        PostalCode = postalCode?.Trim(),
                        Town = town?.Trim(),
                        CountryCode = (countryCode ?? string.Empty).Trim().ToUpperInvariant() // "CH" oder "LI"
                    },
                    Debtor = new Codecrete.SwissQRBill.Generator.Address
                    {
                        Name = "Test Customer",
                        Street = "Teststrasse",
                        HouseNo = "1",
                        PostalCode = "8000",
                        Town = "Zuerich",
                        CountryCode = "CH"
                    },
                    Format = new Codecrete.SwissQRBill.Generator.BillFormat
                    {
                        Language = Codecrete.SwissQRBill.Generator.Language.DE,
                        GraphicsFormat = Codecrete.SwissQRBill.Generator.GraphicsFormat.PNG,
                        OutputSize = Codecrete.SwissQRBill.Generator.OutputSize.QrBillOnly
                    },
                    UnstructuredMessage = "Test"
                };

                // Löst bei Fehlern eine Exception aus => wir fangen das ab.
                Codecrete.SwissQRBill.Generator.QRBill.Generate(bill);

                // A valid result carries a null error, so callers must accept null alongside true.
                return (true, null);
            }
            catch (Exception ex)
            {
                // Any exception, not only a validation error, produces false with the exception's
                // message as the error text.
                return (false, ex.Message);
            }
        }

        #endregion
    }
}
