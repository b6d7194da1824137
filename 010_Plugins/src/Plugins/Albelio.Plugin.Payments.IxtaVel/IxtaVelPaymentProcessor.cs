using Albelio.Core;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Payments;
using Albelio.Core.Plugins;
using Albelio.Plugin.Payments.IxtaVel.Controllers;
using Albelio.Services.Configuration;
using Albelio.Services.Directory;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Payments;
using Albelio.Web.Framework;
using System.Collections.Generic;
using System.Web.Routing;
using Route = System.Web.Routing.Route;

namespace Albelio.Plugin.Payments.IxtaVel
{
    /// <summary>
    /// IxtaVel payment processor
    /// </summary>
    public class IxtaVelPaymentProcessor : BasePlugin, IPaymentMethod
    {
        #region Fields

        private readonly IxtaVelPaymentSettings _IxtaVelPaymentSettings;
        private readonly ISettingService _settingService;
        private readonly ICurrencyService _currencyService;
        private readonly CurrencySettings _currencySettings;
        private readonly IWebHelper _webHelper;
        private readonly IStoreContext _storeContext;
        private readonly System.Web.HttpContextBase _httpContext;
        private readonly ILogger _logger;

        #endregion

        #region Ctor

        public IxtaVelPaymentProcessor(IxtaVelPaymentSettings IxtaVelPaymentSettings,
            ISettingService settingService, ICurrencyService currencyService, ILogger logger,
            CurrencySettings currencySettings, IWebHelper webHelper, IStoreContext storeContext,
            System.Web.HttpContextBase httpContext)
        {
            this._IxtaVelPaymentSettings = IxtaVelPaymentSettings;
            this._settingService = settingService;
            this._currencyService = currencyService;
            this._currencySettings = currencySettings;
            this._webHelper = webHelper;
            this._storeContext = storeContext;
            this._httpContext = httpContext;
            this._logger = logger;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Process a payment
        /// </summary>
        /// <param name="processPaymentRequest">Payment info required for an order processing</param>
        /// <returns>Process payment result</returns>
        public ProcessPaymentResult ProcessPayment(ProcessPaymentRequest processPaymentRequest)
        {
            var result = new ProcessPaymentResult();
            result.NewPaymentStatus = PaymentStatus.Pending;
            return result;
        }

        /// <summary>
        /// Post process payment (used by payment gateways that require redirecting to a third-party URL)
        /// </summary>
        /// <param name="postProcessPaymentRequest">Payment info required for an order processing</param>
        public void PostProcessPayment(PostProcessPaymentRequest postProcessPaymentRequest)
        {
            IxtaVelHelper objpayu = new IxtaVelHelper();


            int orderId = postProcessPaymentRequest.Order.Id;
            var post = new RemotePost();
            decimal amount = postProcessPaymentRequest.Order.OrderTotal;
            amount = System.Math.Round(amount, 2);
            var HashData = new string[] { "address_line_1", "address_line_2", "amount", "api_key", "city", "country", "currency", "description", "email", "mode", "name", "order_id", "phone", "return_url", "state", "udf1", "udf2", "udf3", "udf4", "udf5", "zip_code" };
            IDictionary<string, string> data = new Dictionary<string, string>();
            data["salt"] = _IxtaVelPaymentSettings.Salt.ToString();
            data["api_key"] = _IxtaVelPaymentSettings.Api_Key.ToString();
            data["mode"] = _IxtaVelPaymentSettings.TransactMode.ToString();
            data["return_url"] = _webHelper.GetStoreLocation(false) + "Plugins/PaymentIxtaVel/Return";
            data["order_id"] = orderId.ToString();
            data["currency"] = _currencyService.GetCurrencyById(_currencySettings.PrimaryStoreCurrencyId).CurrencyCode;
            data["description"] = "BRIVATIAV2_AlbelioCommerceV3.7: Paying invoice " + orderId + " of store " + _storeContext.CurrentStore.Name + " using albelio commerce plugin";
            data["name"] = postProcessPaymentRequest.Order.BillingAddress.FirstName.ToString();
            data["address_line_1"] = postProcessPaymentRequest.Order.BillingAddress.Address1;
            data["address_line_2"] = postProcessPaymentRequest.Order.BillingAddress.Address2;
            data["city"] = postProcessPaymentRequest.Order.BillingAddress.City;
            data["state"] = postProcessPaymentRequest.Order.BillingAddress.StateProvince.Name;
            data["zip_code"] = postProcessPaymentRequest.Order.BillingAddress.ZipPostalCode;
            data["country"] = postProcessPaymentRequest.Order.BillingAddress.Country.ThreeLetterIsoCode;
            data["amount"] = amount.ToString();
            data["phone"] = postProcessPaymentRequest.Order.BillingAddress.PhoneNumber;
            data["email"] = postProcessPaymentRequest.Order.BillingAddress.Email.ToString();
            data["udf1"] = _httpContext.Request.ServerVariables["REMOTE_ADDR"];

            post.FormName = "IxtaVelForm";
            post.Url = _IxtaVelPaymentSettings.PaymentRequestUrl;
            post.Add("api_key", data["api_key"]);
            post.Add("mode", data["mode"]);
            post.Add("return_url", data["return_url"]);
            post.Add("order_id", data["order_id"]);
            post.Add("currency", data["currency"]);
            post.Add("description", data["description"]);
            post.Add("name", data["name"]);
            post.Add("address_line_1", data["address_line_1"]);
            post.Add("address_line_2", data["address_line_2"]);
            post.Add("city", data["city"]);
            post.Add("state", data["state"]);
            post.Add("zip_code", data["zip_code"]);
            post.Add("country", data["country"]);
            post.Add("amount", data["amount"]);
            post.Add("phone", data["phone"]);
            post.Add("email", data["email"]);
            post.Add("udf1", data["udf1"]);

            string[] hashVarsSeq;
            hashVarsSeq = objpayu.gethash(HashData, data);
            hashVarsSeq[0] = hashVarsSeq[0].Remove(0, data["salt"].Length);
            hashVarsSeq[0] = hashVarsSeq[0].Insert(0, "****************SALT********************");
            _logger.Information("Hash data sent to the server  : " + hashVarsSeq[0]);
            post.Add("hash", hashVarsSeq[1]);
            post.Post();
        }

        /// <summary>
        /// Returns a value indicating whether payment method should be hidden during checkout
        /// </summary>
        /// <param name="cart">Shoping cart</param>
        /// <returns>true - hide; false - display.</returns>
        public bool HidePaymentMethod(IList<Core.Domain.Orders.ShoppingCartItem> cart)
        {
            return false;
        }

        /// <summary>
        /// Gets additional handling fee
        /// </summary>
        /// <param name="cart">Shoping cart</param>
        /// <returns>Additional handling fee</returns>
        public decimal GetAdditionalHandlingFee(IList<Core.Domain.Orders.ShoppingCartItem> cart)
        {
            return 0;
        }

        /// <summary>
        /// Captures payment
        /// </summary>
        /// <param name="capturePaymentRequest">Capture payment request</param>
        /// <returns>Capture payment result</returns>
        public CapturePaymentResult Capture(CapturePaymentRequest capturePaymentRequest)
        {
            var result = new CapturePaymentResult();
            result.AddError("Capture method not supported");
            return result;
        }

        /// <summary>
        /// Refunds a payment
        /// </summary>
        /// <param name="refundPaymentRequest">Request</param>
        /// <returns>Result</returns>
        public RefundPaymentResult Refund(RefundPaymentRequest refundPaymentRequest)
        {
            var result = new RefundPaymentResult();
            result.AddError("Refund method not supported");
            return result;
        }

        /// <summary>
        /// Voids a payment
        /// </summary>
        /// <param name="voidPaymentRequest">Request</param>
        /// <returns>Result</returns>
        public VoidPaymentResult Void(VoidPaymentRequest voidPaymentRequest)
        {
            var result = new VoidPaymentResult();
            result.AddError("Void method not supported");
            return result;
        }

        /// <summary>
        /// Process recurring payment
        /// </summary>
        /// <param name="processPaymentRequest">Payment info required for an order processing</param>
        /// <returns>Process payment result</returns>
        public ProcessPaymentResult ProcessRecurringPayment(ProcessPaymentRequest processPaymentRequest)
        {
            var result = new ProcessPaymentResult();
            result.AddError("Recurring payment not supported");
            return result;
        }

        /// <summary>
        /// Cancels a recurring payment
        /// </summary>
        /// <param name="cancelPaymentRequest">Request</param>
        /// <returns>Result</returns>
        public CancelRecurringPaymentResult CancelRecurringPayment(CancelRecurringPaymentRequest cancelPaymentRequest)
        {
            var result = new CancelRecurringPaymentResult();
            result.AddError("Recurring payment not supported");
            return result;
        }

        /// <summary>
        /// Gets a value indicating whether customers can complete a payment after order is placed but not completed (for redirection payment methods)
        /// </summary>
        /// <param name="order">Order</param>
        /// <returns>Result</returns>
        public bool CanRePostProcessPayment(Core.Domain.Orders.Order order)
        {
            if (order == null)
                throw new System.ArgumentNullException("order");

            if (order.PaymentStatus != PaymentStatus.Pending)
                return false;

            //let's ensure that at least 1 minute passed after order is placed
            if ((System.DateTime.UtcNow - order.CreatedOnUtc).TotalMinutes < 1)
                return false;

            return true;
        }

        /// <summary>
        /// Gets a route for provider configuration
        /// </summary>
        /// <param name="actionName">Action name</param>
        /// <param name="controllerName">Controller name</param>
        /// <param name="routeValues">Route values</param>
        public void GetConfigurationRoute(out string actionName, out string controllerName, out RouteValueDictionary routeValues)
        {
            actionName = "Configure";
            controllerName = "PaymentIxtaVel";
            routeValues = new RouteValueDictionary() { { "Namespaces", "Albelio.Plugin.Payments.IxtaVel.Controllers" }, { "area", null } };
        }

        /// <summary>
        /// Gets a route for payment info
        /// </summary>
        /// <param name="actionName">Action name</param>
        /// <param name="controllerName">Controller name</param>
        /// <param name="routeValues">Route values</param>
        public void GetPaymentInfoRoute(out string actionName, out string controllerName, out RouteValueDictionary routeValues)
        {
            actionName = "PaymentInfo";
            controllerName = "PaymentIxtaVel";
            routeValues = new RouteValueDictionary() { { "Namespaces", "Albelio.Plugin.Payments.IxtaVel.Controllers" }, { "area", null } };
        }

        /// <summary>
        /// Gets the type of the controller of this payment method
        /// </summary>
        /// <returns>Controller type</returns>
        public System.Type GetControllerType()
        {
            return typeof(PaymentIxtaVelController);
        }

        /// <summary>
        /// Install plugin
        /// </summary>
        public override void Install()
        {
            var settings = new IxtaVelPaymentSettings()
            {
                Api_Key = "",
                Salt = ""
            };
            _settingService.SaveSetting(settings);

            this.AddOrUpdatePluginLocaleResource("Plugins.Payments.IxtaVel.RedirectionTip", "You will be redirected to IxtaVel site to complete the order.");
            this.AddOrUpdatePluginLocaleResource("Plugins.Payments.IxtaVel.Api_Key", "Key");
            this.AddOrUpdatePluginLocaleResource("Plugins.Payments.IxtaVel.Api_Key.Hint", "Enter Key.");
            this.AddOrUpdatePluginLocaleResource("Plugins.Payments.IxtaVel.Salt", "Salt");
            this.AddOrUpdatePluginLocaleResource("Plugins.Payments.IxtaVel.Salt.Hint", "Enter salt.");
            this.AddOrUpdatePluginLocaleResource("Plugins.Payments.IxtaVel.TransactMode", "Transaction mode");
            this.AddOrUpdatePluginLocaleResource("Plugins.Payments.IxtaVel.TransactMode.Hint", "Choose transaction mode");
            base.Install();
        }

        /// <summary>
        /// Uninstall plugin
        /// </summary>
        public override void Uninstall()
        {
            this.DeletePluginLocaleResource("Plugins.Payments.IxtaVel.RedirectionTip");
            this.DeletePluginLocaleResource("Plugins.Payments.IxtaVel.Api_Key");
            this.DeletePluginLocaleResource("Plugins.Payments.IxtaVel.Api_Key.Hint");
            this.DeletePluginLocaleResource("Plugins.Payments.IxtaVel.Salt");
            this.DeletePluginLocaleResource("Plugins.Payments.IxtaVel.Salt.Hint");
            this.DeletePluginLocaleResource("Plugins.Payments.IxtaVel.TransactMode");
            this.DeletePluginLocaleResource("Plugins.Payments.IxtaVel.TransactMode.Hint");
            base.Uninstall();
        }

        #endregion

        #region Properies

        /// <summary>
        /// Gets a value indicating whether capture is supported
        /// </summary>
        public bool SupportCapture
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether partial refund is supported
        /// </summary>
        public bool SupportPartiallyRefund
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether refund is supported
        /// </summary>
        public bool SupportRefund
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether void is supported
        /// </summary>
        public bool SupportVoid
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a recurring payment type of payment method
        /// </summary>
        public RecurringPaymentType RecurringPaymentType
        {
            get { return RecurringPaymentType.NotSupported; }
        }

        /// <summary>
        /// Gets a payment method type
        /// </summary>
        public PaymentMethodType PaymentMethodType
        {
            get { return PaymentMethodType.Redirection; }
        }

        /// <summary>
        /// Gets a value indicating whether we should display a payment information page for this plugin
        /// </summary>

        public bool SkipPaymentInfo
        {
            get { return false; }
        }

        #endregion
    }
}
