/*
 * Implements the WelmeMex payment method as a redirection gateway. ProcessPayment only leaves the
 * order pending. PostProcessPayment then gathers customer, order and store fields, signs them with
 * the stored salt through WelmeMexHelper, and posts them with the hash to the gateway. The gateway
 * posts back to the controller's Return action, where the same hash is checked and the order is
 * marked paid. Capture, refund, void and recurring payments are reported as unsupported, and
 * Install and Uninstall create and remove the settings and locale strings.
 */
using Albelio.Core;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Core.Plugins;
using Albelio.Services.Configuration;
using Albelio.Services.Directory;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Payments;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc.Routes;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Albelio.Plugin.Payments.WelmeMex
{
    public class WelmeMexPaymentProcessor : BasePlugin, IPaymentMethod
    {
        #region Fields

        private readonly WelmeMexPaymentSettings _WelmeMexPaymentSettings;
        private readonly ISettingService _settingService;
        private readonly ICurrencyService _currencyService;
        /// <summary>
        /// Supplies the primary store currency whose code is sent as the currency field.
        /// </summary>
        private readonly CurrencySettings _currencySettings;
        private readonly IWebHelper _webHelper;
        /// <summary>
        /// The current store's name goes into the description field.
        /// </summary>
        private readonly IStoreContext _storeContext;
        /// <summary>
        /// Used only to read REMOTE_ADDR for udf1.
        /// </summary>
        private readonly HttpContextBase _httpContext;
        private readonly ILogger _logger;
        private readonly ILocalizationService _localizationService;

        #endregion

        #region Ctor

        public WelmeMexPaymentProcessor(
            WelmeMexPaymentSettings WelmeMexPaymentSettings,
            ISettingService settingService, ICurrencyService currencyService, ILogger logger,
            ILocalizationService localizationService,
            CurrencySettings currencySettings, IWebHelper webHelper,
            IStoreContext storeContext, HttpContextBase httpContext)
        {
            this._WelmeMexPaymentSettings = WelmeMexPaymentSettings;
            this._settingService = settingService;
            this._currencyService = currencyService;
            this._currencySettings = currencySettings;
            this._webHelper = webHelper;
            this._storeContext = storeContext;
            this._httpContext = httpContext;
            this._logger = logger;
            this._localizationService = localizationService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Leaves the new order pending; payment is confirmed only when Return verifies the
        /// gateway's post.
        /// </summary>
        public ProcessPaymentResult ProcessPayment(ProcessPaymentRequest processPaymentRequest)
        {
            var result = new ProcessPaymentResult();
            result.NewPaymentStatus = PaymentStatus.Pending;
            return result;
        }

        /// <summary>
        /// Builds and sends the gateway form for the placed order. The billing address must have a
        /// first name, an email, a state/province and a country, since each is read without a null
        /// check.
        /// </summary>
        public void PostProcessPayment(PostProcessPaymentRequest postProcessPaymentRequest)
        {
            var x = new WelmeMexHelper();
            var orderId = postProcessPaymentRequest.Order.Id;
            var remotePostHelper = new RemotePost();
            decimal orderTotal = postProcessPaymentRequest.Order.OrderTotal;
            // Rounded to two places with round-half-to-even, so 10.125 becomes 10.12; Return
            // compares the paid amount against the same rounding.
            orderTotal = Math.Round(orderTotal, 2);
            // Field names in alphabetical order, the same order Return gets by sorting the posted
            // names. Names with no entry in data, such as udf2 to udf5, are skipped by gethash.
            string[] hasharra ={
				"address_line_1",
				"address_line_2",
				"amount",
				"api_key",
				"city",
				"country",
				"currency",
				"description",
				"email",
				"mode",
				"name",
				"order_id",
				"phone",
				"return_url",
				"state",
				"udf1",
				"udf2",
				"udf3",
				"udf4",
				"udf5",
				"zip_code"
			};
            IDictionary<string, string> data = new Dictionary<string, string>();
            // The salt only starts the hash string and is never added to the posted form.
            data["salt"] = _WelmeMexPaymentSettings.Salt.ToString();
            data["api_key"] = _WelmeMexPaymentSettings.Api_Key.ToString();
            // The enum name, TEST or LIVE, is sent as the mode.
            data["mode"] = _WelmeMexPaymentSettings.TransactMode.ToString();
            // Must match the Return route in RouteProvider so the gateway posts back to the
            // controller.
            data["return_url"] = _webHelper.GetStoreLocation(false) + "Plugins/PaymentWelmeMex/Return";
            data["order_id"] = orderId.ToString();
            data["currency"] = _currencyService.GetCurrencyById(_currencySettings.PrimaryStoreCurrencyId).CurrencyCode;
            data["description"] = "WELMEMEXV2_AlbelioCommerceV3.7: Paying invoice " + orderId.ToString() + " of store " + _storeContext.CurrentStore.Name + " using albelio commerce plugin";
            data["name"] = postProcessPaymentRequest.Order.BillingAddress.FirstName.ToString();
            data["address_line_1"] = postProcessPaymentRequest.Order.BillingAddress.Address1;
            data["address_line_2"] = postProcessPaymentRequest.Order.BillingAddress.Address2;
            data["city"] = postProcessPaymentRequest.Order.BillingAddress.City;
            data["state"] = postProcessPaymentRequest.Order.BillingAddress.StateProvince.Name;
            data["zip_code"] = postProcessPaymentRequest.Order.BillingAddress.ZipPostalCode;
            data["country"] = postProcessPaymentRequest.Order.BillingAddress.Country.ThreeLetterIsoCode;
            // Formatted with the current culture; Return parses it back the same way.
            data["amount"] = orderTotal.ToString();
            data["phone"] = postProcessPaymentRequest.Order.BillingAddress.PhoneNumber;
            data["email"] = postProcessPaymentRequest.Order.BillingAddress.Email.ToString();
            // The client address from REMOTE_ADDR is sent in udf1.
            data["udf1"] = _httpContext.Request.ServerVariables["REMOTE_ADDR"];
            remotePostHelper.FormName = "WelmeMexForm";
            remotePostHelper.Url = _WelmeMexPaymentSettings.PaymentRequestUrl;

            // Each hashed field is also posted, so the same string can be rebuilt from the post.
            // Null or empty values are still posted but are left out of the hash.
            remotePostHelper.Add("api_key", data["api_key"]);
            remotePostHelper.Add("mode", data["mode"]);
            remotePostHelper.Add("return_url", data["return_url"]);
            remotePostHelper.Add("order_id", data["order_id"]);
            remotePostHelper.Add("currency", data["currency"]);
            remotePostHelper.Add("description", data["description"]);
            remotePostHelper.Add("name", data["name"]);
            remotePostHelper.Add("address_line_1", data["address_line_1"]);
            remotePostHelper.Add("address_line_2", data["address_line_2"]);
            remotePostHelper.Add("city", data["city"]);
            remotePostHelper.Add("state", data["state"]);
            remotePostHelper.Add("zip_code", data["zip_code"]);
            remotePostHelper.Add("country", data["country"]);
            remotePostHelper.Add("amount", data["amount"]);
            remotePostHelper.Add("phone", data["phone"]);
            remotePostHelper.Add("email", data["email"]);
            remotePostHelper.Add("udf1", data["udf1"]);
            // Hashing runs once data is complete. l[1] is the hash to post, and l[0] is the plain
            // input, masked before logging as Return does.
            string[] l = x.gethash(hasharra, data);
            l[0] = l[0].Remove(0, data["salt"].Length);
            l[0] = l[0].Insert(0, "****************SALT********************");
            _logger.Information("Hash data sent to the server  : " + l[0]);
            // The hash is added after every other field, and then the form is sent to
            // PaymentRequestUrl.
            remotePostHelper.Add("hash", l[1]);
            remotePostHelper.Post();
        }

        /// <summary>
        /// The method is always offered, whatever the cart holds.
        /// </summary>
        public bool HidePaymentMethod(IList<ShoppingCartItem> cart)
        {
            return false;
        }

        /// <summary>
        /// No handling fee is added.
        /// </summary>
        public decimal GetAdditionalHandlingFee(IList<ShoppingCartItem> cart)
        {

            return decimal.Zero;
        }

        /// <summary>
        /// Capture, refund, void and both recurring operations return an error result instead of
        /// throwing, matching the false Support flags and NotSupported recurring type below.
        /// </summary>
        public CapturePaymentResult Capture(CapturePaymentRequest capturePaymentRequest)
        {
            var result = new CapturePaymentResult();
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

        /// <summary>
        /// Allows a retry of the redirect only for an order that is still pending and was placed at
        /// least a minute ago. An order created 30 seconds ago gives 0.5 minutes and returns false.
        /// A null order throws.
        /// </summary>
        public bool CanRePostProcessPayment(Order order)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            if (order.PaymentStatus != PaymentStatus.Pending)
                return false;

            //let's ensure that at least 1 minute passed after order is placed
            if ((DateTime.UtcNow - order.CreatedOnUtc).TotalMinutes < 1)
                return false;

            return true;
        }

        /// <summary>
        /// Points the admin to the Configure child action. The Namespaces value limits controller
        /// lookup to this plugin, and the null area keeps the route outside any MVC area.
        /// </summary>
        public void GetConfigurationRoute(out string actionName, out string controllerName, out RouteValueDictionary routeValues)
        {
            actionName = "Configure";
            controllerName = "PaymentWelmeMex";
            routeValues = new RouteValueDictionary()
			{
				{"Namespaces", "Albelio.Plugin.Payments.WelmeMex.Controllers"},
				{"area", null}
			};
        }

        /// <summary>
        /// Points checkout to the PaymentInfo action in the same way.
        /// </summary>
        public void GetPaymentInfoRoute(out string actionName, out string controllerName, out RouteValueDictionary routeValues)
        {
            actionName = "PaymentInfo";
            controllerName = "PaymentWelmeMex";
            routeValues = new RouteValueDictionary()
			{
				{"Namespaces", "Albelio.Plugin.Payments.WelmeMex.Controllers"},
				{"area", null}
			};
        }

        /// <summary>
        /// Names the controller that hosts the Configure, PaymentInfo and Return actions.
        /// </summary>
        public Type GetControllerType()
        {
            return typeof(Controllers.PaymentWelmeMexController);
        }

        /// <summary>
        /// Stores settings with no key and no salt, so Return rejects posts until an administrator
        /// configures them. PaymentRequestUrl keeps its property default, and TransactMode is TEST,
        /// its zero value. Then adds the labels and hints used by the Configure view and the method
        /// description.
        /// </summary>
        public override void Install()
        {
            var settings = new WelmeMexPaymentSettings()
            {
                Api_Key = "",
                Salt = ""
            };
            _settingService.SaveSetting(settings);

            this.AddOrUpdatePluginLocaleResource("Plugins.Payments.WelmeMex.RedirectionTip", "You will be redirected to WelmeMex site to complete the order.");
            this.AddOrUpdatePluginLocaleResource("Plugins.Payments.WelmeMex.Api_Key", "Key");
            this.AddOrUpdatePluginLocaleResource("Plugins.Payments.WelmeMex.Api_Key.Hint", "Enter Key.");
            this.AddOrUpdatePluginLocaleResource("Plugins.Payments.WelmeMex.Salt", "Salt");
            this.AddOrUpdatePluginLocaleResource("Plugins.Payments.WelmeMex.Salt.Hint", "Enter salt.");
            this.AddOrUpdatePluginLocaleResource("Plugins.Payments.WelmeMex.TransactMode", "Transaction mode");
            this.AddOrUpdatePluginLocaleResource("Plugins.Payments.WelmeMex.TransactMode.Hint", "Choose transaction mode");
            this.AddOrUpdatePluginLocaleResource("Plugins.Payments.WelmeMex.PaymentMethodDescription", "Pay by Welmemex");
            base.Install();
        }

        /// <summary>
        /// Removes the same eight locale resources that Install added, then runs the base
        /// uninstall.
        /// </summary>
        public override void Uninstall()
        {
            this.DeletePluginLocaleResource("Plugins.Payments.WelmeMex.RedirectionTip");
            this.DeletePluginLocaleResource("Plugins.Payments.WelmeMex.Api_Key");
            this.DeletePluginLocaleResource("Plugins.Payments.WelmeMex.Api_Key.Hint");
            this.DeletePluginLocaleResource("Plugins.Payments.WelmeMex.Salt");
            this.DeletePluginLocaleResource("Plugins.Payments.WelmeMex.Salt.Hint");
            this.DeletePluginLocaleResource("Plugins.Payments.WelmeMex.TransactMode");
            this.DeletePluginLocaleResource("Plugins.Payments.WelmeMex.TransactMode.Hint");
            this.DeletePluginLocaleResource("Plugins.Payments.WelmeMex.PaymentMethodDescription");

            base.Uninstall();
        }

        #endregion

        #region Properies

        /// <summary>
        /// The four Support flags are false, matching the Capture, Refund and Void methods that
        /// only return errors.
        /// </summary>
        public bool SupportCapture
        {
            get
            {
                return false;
            }
        }

        public bool SupportPartiallyRefund
        {
            get
            {
                return false;
            }
        }

        public bool SupportRefund
        {
            get
            {
                return false;
            }
        }

        public bool SupportVoid
        {
            get
            {
                return false;
            }
        }

        public RecurringPaymentType RecurringPaymentType
        {
            get
            {
                return RecurringPaymentType.NotSupported;
            }
        }

        /// <summary>
        /// Marks the method as a redirection gateway, consistent with PostProcessPayment posting
        /// the customer's data to the gateway.
        /// </summary>
        public PaymentMethodType PaymentMethodType
        {
            get
            {
                return PaymentMethodType.Redirection;
            }
        }

        /// <summary>
        /// False keeps the payment-info step, which shows the empty PaymentInfo view.
        /// </summary>
        public bool SkipPaymentInfo
        {
            get { return false; }
        }

        /// <summary>
        /// The text comes from the locale resource that Install creates.
        /// </summary>
        public string PaymentMethodDescription
        {
            get { return _localizationService.GetResource("Plugins.Payments.WelmeMex.PaymentMethodDescription"); }
        }

        #endregion
    }
}
