/*
 * Plugs OmniKassa into the store's payment flow as a redirection method. ProcessPayment leaves the
 * order pending, and PostProcessPayment sends the browser to the plugin controller's
 * OmniKassaPayment action, which posts the order to OmniKassa. The order is marked paid later,
 * when the controller receives a sealed answer. Capture, refund, void and recurring payments are
 * refused with an error, as the Support properties declare. Install stores default settings and
 * the locale resources, and Uninstall removes both.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Routing;
using Albelio.Core;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Core.Plugins;
using Albelio.Plugin.Payments.OmniKassa.Controllers;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Payments;

namespace Albelio.Plugin.Payments.OmniKassa
{
    /// <summary>
    /// OmniKassa payment processor: the customer is sent to the OmniKassaPayment page, which posts the order to OmniKassa
    /// </summary>
    public class OmniKassaPaymentProcessor : BasePlugin, IPaymentMethod
    {
        #region Fields

        private readonly ISettingService _settingService;
        private readonly IWebHelper _webHelper;
        /// <summary>
        /// The current request's context, whose response PostProcessPayment redirects.
        /// </summary>
        private readonly HttpContextBase _httpContext;

        #endregion

        #region Ctor

        public OmniKassaPaymentProcessor(ISettingService settingService, IWebHelper webHelper, HttpContextBase httpContext)
        {
            this._settingService = settingService;
            this._webHelper = webHelper;
            this._httpContext = httpContext;
        }

        #endregion

        #region Methods

        public ProcessPaymentResult ProcessPayment(ProcessPaymentRequest processPaymentRequest)
        {
            // Pending keeps the order unpaid until OmniKassaReturn or OmniKassaReport in the
            // controller marks it paid; nothing is charged here.
            return new ProcessPaymentResult { NewPaymentStatus = PaymentStatus.Pending };
        }

        public void PostProcessPayment(PostProcessPaymentRequest postProcessPaymentRequest)
        {
            // GetStoreLocation(false) gives the store's base address and the order id travels in
            // the query string. The OmniKassaPayment action then checks that the order belongs to
            // the current customer and is still pending.
            _httpContext.Response.Redirect(_webHelper.GetStoreLocation(false) + "Plugins/PaymentOmniKassa/OmniKassaPayment?orderId=" + postProcessPaymentRequest.Order.Id);
        }

        public bool HidePaymentMethod(IList<ShoppingCartItem> cart)
        {
            // OmniKassa is offered for every cart.
            return false;
        }

        public decimal GetAdditionalHandlingFee(IList<ShoppingCartItem> cart)
        {
            // No handling fee is added to the order total.
            return decimal.Zero;
        }

        public CapturePaymentResult Capture(CapturePaymentRequest capturePaymentRequest)
        {
            var result = new CapturePaymentResult();
            // Each unsupported operation answers with a result that holds one error, rather than
            // throwing.
            result.AddError("Capture method not supported");
            return result;
        }

        public RefundPaymentResult Refund(RefundPaymentRequest refundPaymentRequest)
        {
            var result = new RefundPaymentResult();
            result.AddError("Refund method not supported");
            return result;
        }

        public VoidPaymentResult Void(VoidPaymentRequest voidPaymentRequest)
        {
            var result = new VoidPaymentResult();
            result.AddError("Void method not supported");
            return result;
        }

        public ProcessPaymentResult ProcessRecurringPayment(ProcessPaymentRequest processPaymentRequest)
        {
            // Recurring payments are refused in the same way, as RecurringPaymentType.NotSupported
            // declares.
            var result = new ProcessPaymentResult();
            result.AddError("Recurring payment not supported");
            return result;
        }

        public CancelRecurringPaymentResult CancelRecurringPayment(CancelRecurringPaymentRequest cancelPaymentRequest)
        {
            var result = new CancelRecurringPaymentResult();
            result.AddError("Recurring payment not supported");
            return result;
        }

        public bool CanRePostProcessPayment(Order order)
        {
            // A null order throws. Otherwise the order may be sent to OmniKassa again only while
            // it is pending and at least a minute old: created 30 seconds ago gives false, 90
            // seconds ago gives true.
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            //a pending order whose payment was left off at least a minute ago
            return order.PaymentStatus == PaymentStatus.Pending && (DateTime.UtcNow - order.CreatedOnUtc).TotalMinutes >= 1;
        }

        public void GetConfigurationRoute(out string actionName, out string controllerName, out RouteValueDictionary routeValues)
        {
            // Points the admin page at the controller's Configure child action.
            actionName = "Configure";
            controllerName = "PaymentOmniKassa";
            // Namespaces limits the controller lookup to the plugin's controllers, and a null area
            // keeps the route out of any area.
            routeValues = new RouteValueDictionary { { "Namespaces", "Albelio.Plugin.Payments.OmniKassa.Controllers" }, { "area", null } };
        }

        public void GetPaymentInfoRoute(out string actionName, out string controllerName, out RouteValueDictionary routeValues)
        {
            // Names the child action that renders the payment means during checkout.
            actionName = "PaymentInfo";
            controllerName = "PaymentOmniKassa";
            routeValues = new RouteValueDictionary { { "Namespaces", "Albelio.Plugin.Payments.OmniKassa.Controllers" }, { "area", null } };
        }

        /// <summary>
        /// Lets the store find the controller that the configuration and payment info routes name.
        /// </summary>
        public Type GetControllerType()
        {
            return typeof(PaymentOmniKassaController);
        }

        public override void Install()
        {
            // The return and report URLs are built from the store location at install time; if the
            // store moves, they must be changed on the Configure page.
            var storeLocation = _webHelper.GetStoreLocation(false);
            // Defaults are test mode on, four brands chosen, interface HP_1.0 and key version 1.
            // The merchant id, secret key and OmniKassa URLs are not set here and must be filled
            // in on the Configure page.
            _settingService.SaveSetting(new OmniKassaPaymentSettings
            {
                NormalReturnUrl = storeLocation + "Plugins/PaymentOmniKassa/OmniKassaReturn",
                AutomaticResponseUrl = storeLocation + "Plugins/PaymentOmniKassa/OmniKassaReport",
                InterfaceVersion = "HP_1.0",
                SecretKeyVersion = "1",
                TestMode = true,
                PaymentMeanBrandList = "IDEAL,VISA,MASTERCARD,MAESTRO",
                RedirectionTip = "You will be redirected to OmniKassa to complete the order.",
                Ideal = "iDEAL",
                Visa = "Visa",
                MasterCard = "MasterCard",
                Maestro = "Maestro",
                MiniTix = "MiniTix",
                Incasso = "Incasso",
                Rembours = "Rembours",
                Acceptgiro = "Acceptgiro"
            });

            // Add-or-update, so a reinstall refreshes the texts of keys already present.
            foreach (var resource in Resources)
                this.AddOrUpdatePluginLocaleResource(resource.Key, resource.Value);

            base.Install();
        }

        public override void Uninstall()
        {
            // Removes the settings and exactly the keys Install added, since both walk the same
            // Resources dictionary.
            _settingService.DeleteSetting<OmniKassaPaymentSettings>();
            foreach (var resource in Resources)
                this.DeletePluginLocaleResource(resource.Key);

            base.Uninstall();
        }

        /// <summary>
        /// The locale resources the plug-in's models, validators and views name
        /// </summary>
        private static readonly Dictionary<string, string> Resources = new Dictionary<string, string>
        {
            { "Plugins.Payments.OmniKassa.Admin.URL", "OmniKassa URL" },
            { "Plugins.Payments.OmniKassa.Admin.TestURL", "OmniKassa test URL" },
            { "Plugins.Payments.OmniKassa.Admin.MerchantID", "Merchant ID" },
            { "Plugins.Payments.OmniKassa.Admin.ReturnURL", "Return URL" },
            { "Plugins.Payments.OmniKassa.Admin.AutomaticResponseURL", "Automatic response URL" },
            { "Plugins.Payments.OmniKassa.Admin.InterfaceVersion", "Interface version" },
            { "Plugins.Payments.OmniKassa.Admin.AdditionalFee", "Additional fee" },
            { "Plugins.Payments.OmniKassa.Admin.AdditionalFeePercentage", "Additional fee. Use percentage" },
            { "Plugins.Payments.OmniKassa.Admin.MinimumAmount", "Minimum amount" },
            { "Plugins.Payments.OmniKassa.Admin.SecretKey", "Secret key" },
            { "Plugins.Payments.OmniKassa.Admin.SecretKeyVersion", "Secret key version" },
            { "Plugins.Payments.OmniKassa.Admin.PaymentMeanBrandList", "Payment means" },
            { "Plugins.Payments.OmniKassa.Admin.TestMode", "Test mode" },
            { "Plugins.Payments.OmniKassa.Admin.RedirectionTipLabel", "Redirection tip" },
            { "Plugins.Payments.OmniKassa.Admin.PaymentMethodUserChoice", "The customer chooses the payment mean" },
            { "Plugins.Payments.OmniKassa.Admin.IdealLabel", "iDEAL label" },
            { "Plugins.Payments.OmniKassa.Admin.VisaLabel", "Visa label" },
            { "Plugins.Payments.OmniKassa.Admin.MasterCardLabel", "MasterCard label" },
            { "Plugins.Payments.OmniKassa.Admin.MaestroLabel", "Maestro label" },
            { "Plugins.Payments.OmniKassa.Admin.MiniTixLabel", "MiniTix label" },
            { "Plugins.Payments.OmniKassa.Admin.IncassoLabel", "Incasso label" },
            { "Plugins.Payments.OmniKassa.Admin.RemboursLabel", "Rembours label" },
            { "Plugins.Payments.OmniKassa.Admin.AcceptgiroLabel", "Acceptgiro label" },
            { "Plugins.Payments.OmniKassa.Admin.InterfaceVersion.Required", "The interface version is required" },
            { "Plugins.Payments.OmniKassa.Admin.CheckedPaymentMeanBrandList.Count", "Choose at least one payment mean" },
            { "Plugins.Payments.OmniKassa.Admin.URL.Required", "The OmniKassa URL is required" },
            { "Plugins.Payments.OmniKassa.Admin.SecretKey.Required", "The secret key is required" },
            { "Plugins.Payments.OmniKassa.Admin.SecretKeyVersion.Required", "The secret key version is required" },
            { "Plugins.Payments.OmniKassa.Admin.MerchantID.Required", "The merchant ID is required" },
            { "Plugins.Payments.OmniKassa.Admin.ReturnURL.Required", "The return URL is required" },
            { "Plugins.Payments.OmniKassa.Admin.AutomaticResponseURL.Required", "The automatic response URL is required" },
            { "Plugins.Payments.OmniKassa.Admin.TestURL.Required", "The OmniKassa test URL is required" },
            { "Plugins.Payments.OmniKassa.PaymentChoice.Required", "Choose a payment mean" },
            { "Plugins.Payments.OmniKassa.OrderNumber", "Order number" }
        };

        #endregion

        #region Properties

        /// <summary>
        /// All four Support flags are false, matching the errors that Capture, Refund and Void
        /// answer.
        /// </summary>
        public bool SupportCapture => false;

        public bool SupportPartiallyRefund => false;

        public bool SupportRefund => false;

        public bool SupportVoid => false;

        public RecurringPaymentType RecurringPaymentType => RecurringPaymentType.NotSupported;

        /// <summary>
        /// Redirection: after the order is placed, PostProcessPayment sends the customer away to
        /// pay.
        /// </summary>
        public PaymentMethodType PaymentMethodType => PaymentMethodType.Redirection;

        /// <summary>
        /// False, so checkout shows the PaymentInfo step with its payment means.
        /// </summary>
        public bool SkipPaymentInfo => false;

        #endregion
    }
}
