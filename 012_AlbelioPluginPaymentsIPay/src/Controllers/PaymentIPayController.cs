/*
 * Handles the plugin's admin settings page and the return calls that follow a payment. Configure
 * reads the per-store settings into a model and writes them back. Three endpoints accept a posted
 * payment result and funnel it through ProcessNotification. That method asks the payment processor
 * plugin to match the result to an order. It then cancels the order or marks it paid, and the
 * endpoint chooses what the browser or the caller receives.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Albelio.Core;
using Albelio.Plugin.Payments.IPay.Models;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Messages;
using Albelio.Services.Orders;
using Albelio.Services.Payments;
using Albelio.Services.Security;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Mvc.Filters;

namespace Albelio.Plugin.Payments.IPay.Controllers
{
    /// <summary>
    /// The attribute checks antiforgery tokens on unsafe HTTP methods for every action here;
    /// NotificationResultHandler opts out below.
    /// </summary>
    [AutoValidateAntiforgeryToken]
    public class PaymentIPayController : BasePaymentController
    {
        private readonly ISettingService _settingService;
        private readonly IPaymentPluginManager _paymentPluginManager;
        private readonly IOrderService _orderService;
        private readonly IOrderProcessingService _orderProcessingService;
        private readonly IPermissionService _permissionService;
        private readonly ILogger _logger;
        private readonly ILocalizationService _localizationService;
        private readonly IStoreContext _storeContext;
        private readonly INotificationService _notificationService;

        /// <summary>
        /// All dependencies come in through constructor injection and are kept for the controller's
        /// lifetime.
        /// </summary>
        public PaymentIPayController(ISettingService settingService,
            IPaymentPluginManager paymentPluginManager,
            IOrderService orderService,
            IOrderProcessingService orderProcessingService,
            IPermissionService permissionService,
            ILocalizationService localizationService,
            IStoreContext storeContext,
            INotificationService notificationService,
            ILogger logger)
        {
            _settingService = settingService;
            _paymentPluginManager = paymentPluginManager;
            _orderService = orderService;
            _orderProcessingService = orderProcessingService;
            _permissionService = permissionService;
            _localizationService = localizationService;
            _storeContext = storeContext;
            _notificationService = notificationService;
            _logger = logger;
        }

        [AuthorizeAdmin]
        [Area(AreaNames.Admin)]
        public IActionResult Configure()
        {
            // Both Configure overloads repeat this check, so the POST action cannot be reached
            // just by skipping the GET.
            if (!_permissionService.Authorize(StandardPermissionProvider.ManagePaymentMethods))
                return AccessDeniedView();

            // A scope of 0 means the settings shared by all stores; a positive value selects one
            // store's settings.
            var storeScope = _storeContext.ActiveStoreScopeConfiguration;
            var paymentSettings = _settingService.LoadSetting<IPayPaymentSettings>(storeScope);

            var model = new ConfigurationModel
            {
                IsTest = paymentSettings.IsTest,
                SiteCode = paymentSettings.SiteCode,
                PrivateKey = paymentSettings.PrivateKey,
                ApiKey = paymentSettings.ApiKey,
                AdditionalFee = paymentSettings.AdditionalFee,
                AdditionalFeePercentage = paymentSettings.AdditionalFeePercentage,
                ActiveStoreScopeConfiguration = storeScope
            };

            // The override flags only matter for a single store: each says whether that store has
            // its own value for the field rather than inheriting the shared one.
            if (storeScope > 0)
            {
                model.IsTest_OverrideForStore = _settingService.SettingExists(paymentSettings, x => x.IsTest, storeScope);
                model.SiteCode_OverrideForStore = _settingService.SettingExists(paymentSettings, x => x.SiteCode, storeScope);
                model.PrivateKey_OverrideForStore = _settingService.SettingExists(paymentSettings, x => x.PrivateKey, storeScope);
                model.ApiKey_OverrideForStore = _settingService.SettingExists(paymentSettings, x => x.ApiKey, storeScope);
                model.AdditionalFee_OverrideForStore = _settingService.SettingExists(paymentSettings, x => x.AdditionalFee, storeScope);
                model.AdditionalFeePercentage_OverrideForStore = _settingService.SettingExists(paymentSettings, x => x.AdditionalFeePercentage, storeScope);
            }

            return View("~/Plugins/Payments.IPay/Views/Configure.cshtml", model);
        }

        [HttpPost]
        [AuthorizeAdmin]
        [Area(AreaNames.Admin)]
        public IActionResult Configure(ConfigurationModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManagePaymentMethods))
                return AccessDeniedView();

            // On invalid input it re-renders from the stored settings without saving, while this
            // request's ModelState errors stay available to the view.
            if (!ModelState.IsValid)
                return Configure();

            var storeScope = _storeContext.ActiveStoreScopeConfiguration;
            var paymentSettings = _settingService.LoadSetting<IPayPaymentSettings>(storeScope);

            paymentSettings.IsTest = model.IsTest;
            paymentSettings.SiteCode = model.SiteCode;
            paymentSettings.PrivateKey = model.PrivateKey;
            paymentSettings.ApiKey = model.ApiKey;
            paymentSettings.AdditionalFee = model.AdditionalFee;
            paymentSettings.AdditionalFeePercentage = model.AdditionalFeePercentage;


            // Each field is saved for the current scope, and its override flag decides whether a
            // value specific to this store is kept. Passing false defers cache clearing so it
            // happens once after all six saves.
            _settingService.SaveSettingOverridablePerStore(paymentSettings, x => x.IsTest, model.IsTest_OverrideForStore, storeScope, false);
            _settingService.SaveSettingOverridablePerStore(paymentSettings, x => x.SiteCode, model.SiteCode_OverrideForStore, storeScope, false);
            _settingService.SaveSettingOverridablePerStore(paymentSettings, x => x.PrivateKey, model.PrivateKey_OverrideForStore, storeScope, false);
            _settingService.SaveSettingOverridablePerStore(paymentSettings, x => x.ApiKey, model.ApiKey_OverrideForStore, storeScope, false);
            _settingService.SaveSettingOverridablePerStore(paymentSettings, x => x.AdditionalFee, model.AdditionalFee_OverrideForStore, storeScope, false);
            _settingService.SaveSettingOverridablePerStore(paymentSettings, x => x.AdditionalFeePercentage, model.AdditionalFeePercentage_OverrideForStore, storeScope, false);

            _settingService.ClearCache();

            _notificationService.SuccessNotification(_localizationService.GetResource("Admin.Plugins.Saved"));

            // It calls the GET overload to reload and show what was actually stored, after the
            // success notice is queued.
            return Configure();
        }

        /// <summary>
        /// Handles the customer's browser returning from the payment page: the order is updated
        /// first, then the customer is sent to the order-completed page on success or to the order
        /// details page otherwise.
        /// </summary>
        public IActionResult RedirectResultHandler(IPayPaymentResult paymentResult)
        {
            var processResult = ProcessNotification(paymentResult, "Ozow Redirect Result");

            if (processResult.PaymentSuccess)
            {
                // A non-empty ErrorMessage is shown even on success, so the processor can put an
                // informational text there; otherwise a fixed message is used.
                _notificationService.SuccessNotification(!string.IsNullOrEmpty(processResult.ErrorMessage) ? processResult.ErrorMessage : "Payment completed successfully.");

                return RedirectToRoute("CheckoutCompleted", new { orderId = processResult.PaymentOrder.Id });
            }
            else
            {
                // It prefers the processor's ErrorMessage and falls back to the status text sent
                // with the payment result.
                _notificationService.ErrorNotification(string.IsNullOrEmpty(processResult.ErrorMessage) 
                    ? paymentResult.StatusMessage : processResult.ErrorMessage);

                return RedirectToRoute("OrderDetails", new { orderId = processResult.PaymentOrder.Id });
            }
        }

        /// <summary>
        /// Server-to-server callbacks carry no antiforgery token, so validation is switched off
        /// here despite the class-level attribute.
        /// </summary>
        [IgnoreAntiforgeryToken]
        public IActionResult NotificationResultHandler(IPayPaymentResult paymentResult)
        {
            ProcessNotification(paymentResult, "Ozow Notification Result");
            
            // The caller gets an empty body; only the order changes made by ProcessNotification
            // matter.
            return Content("");
        }

        public IActionResult PaymentError(IPayPaymentResult paymentResult)
        {
            ProcessNotification(paymentResult, "Ozow Error Result");

            return Content("");
        }

        /// <summary>
        /// Shared by all three result endpoints, and notificationMethod is only a label handed to
        /// the processor. The steps are: confirm the plugin is usable, let it resolve the order,
        /// then apply cancellation or payment. A test result never marks an order paid.
        /// </summary>
        private IPayProcessResult ProcessNotification(IPayPaymentResult paymentResult, string notificationMethod)
        {
            // validate processor        
            if (!(_paymentPluginManager.LoadPluginBySystemName("Payments.IPay") is IPayPaymentProcessor processor) ||
                !_paymentPluginManager.IsPluginActive(processor) || !processor.PluginDescriptor.Installed)
            {
                // Thrown when the plugin cannot be found, is not of this processor type, is
                // inactive or is not installed, so no order is touched.
                throw new AlbelioException("Ozow module cannot be loaded");
            }

            // Any non-empty ErrorMessage is logged as an error whatever the outcome, before the
            // order is examined.
            var processResult = processor.ProcessPaymentResult(paymentResult, _orderService, notificationMethod);
            if (!string.IsNullOrEmpty(processResult.ErrorMessage)) _logger.Error(processResult.ErrorMessage);

            // With no matching order nothing else can be changed, so the result is returned as is.
            if (processResult.PaymentOrder == null)
                return processResult;

            // Test payments cancel the order, when the order service allows it, even if the
            // processor reports success.
            if (paymentResult.IsTest)
            {
                if (_orderProcessingService.CanCancelOrder(processResult.PaymentOrder))
                {
                    _orderProcessingService.CancelOrder(processResult.PaymentOrder, false);
                }

                return processResult;
            }

            if (processResult.PaymentSuccess)
            {
                // The Can* checks let the order service refuse a change, so a second callback for
                // the same payment, such as a redirect and a notification, leaves the order as it
                // is.
                if (_orderProcessingService.CanMarkOrderAsPaid(processResult.PaymentOrder))
                {
                    // The gateway's transaction id is stored and saved before the order is marked
                    // paid, so the id is persisted together with the paid state.
                    processResult.PaymentOrder.AuthorizationTransactionId = paymentResult.TransactionId;
                    
                    _orderService.UpdateOrder(processResult.PaymentOrder);

                    _orderProcessingService.MarkOrderAsPaid(processResult.PaymentOrder);
                }
            }
            else
            {
                // Any result not reported as a success cancels the order, if cancellation is still
                // allowed.
                if (_orderProcessingService.CanCancelOrder(processResult.PaymentOrder))
                {
                    _orderProcessingService.CancelOrder(processResult.PaymentOrder, false);
                }
            }

            return processResult;
        }
    }
}
