/*
 * Connects checkout to a redirect-based instant EFT gateway. PostProcessPayment gathers the
 * order's amount, currency, country, customer name and return URLs into a field set. It signs the
 * set with an SHA-512 hash over the values plus the private key, then hands the fields to
 * RemotePost with the gateway's payment URL. When results come back, ProcessPaymentResult finds
 * the order through the GUID echoed in Optional1, checks the returned hash, amount and site code,
 * and maps the returned status to success or failure. A Complete status is confirmed through a
 * GetTransaction API call. Capture, refund, void and recurring payments all report errors as
 * unsupported.
 */
using Microsoft.AspNetCore.Http;
using Albelio.Core;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Services.Common;
using Albelio.Services.Configuration;
using Albelio.Services.Directory;
using Albelio.Services.Localization;
using Albelio.Services.Orders;
using Albelio.Services.Payments;
using Albelio.Services.Plugins;
using Albelio.Web.Framework;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace Albelio.Plugin.Payments.IPay
{
    /// <summary>
    /// IPayPaymentProcessor
    /// </summary>
    public class IPayPaymentProcessor : BasePlugin, IPaymentMethod
    {
        #region Fields

        /// <summary>
        /// Supplies the site code, private key, API key, fee settings and gateway base addresses
        /// used by request building and result validation.
        /// </summary>
        private readonly IPayPaymentSettings _iPaySettings;
        private readonly ISettingService _settingService;
        private readonly ICurrencyService _currencyService;
        /// <summary>
        /// Gives the primary store currency whose code is sent as CurrencyCode; the amount sent is
        /// the raw OrderTotal with no currency conversion.
        /// </summary>
        private readonly CurrencySettings _currencySettings;
        private readonly IWebHelper _webHelper;
        private readonly ILocalizationService _localizationService;
        private readonly IPaymentService _paymentService;
        private readonly IOrderService _orderService;
        private readonly IAddressService _addressService;
        private readonly ICountryService _countryService;

        #endregion

        #region Ctor

        public IPayPaymentProcessor(
            IPayPaymentSettings iPayPaymentSettings,
            ISettingService settingService,
            ICurrencyService currencyService,
            CurrencySettings currencySettings,
            IWebHelper webHelper,
            ILocalizationService localizationService,
            IOrderService orderService,
            IPaymentService paymentService,
            IAddressService addressService,
            ICountryService countryService
        )
        {
            this._iPaySettings = iPayPaymentSettings;
            this._settingService = settingService;
            this._currencyService = currencyService;
            this._currencySettings = currencySettings;
            this._webHelper = webHelper;
            this._localizationService = localizationService;
            this._paymentService = paymentService;
            this._orderService = orderService;
            this._addressService = addressService;
            this._countryService = countryService;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Adds no errors and sets nothing; the gateway step is built in PostProcessPayment.
        /// </summary>
        public ProcessPaymentResult ProcessPayment(ProcessPaymentRequest processPaymentRequest)
        {
            return new ProcessPaymentResult();
        }

        /// <summary>
        /// Post process payment (used by payment gateways that require redirecting to a third-party URL)
        /// </summary>
        /// <param name="postProcessPaymentRequest">Payment info required for an order processing</param>
        public void PostProcessPayment(PostProcessPaymentRequest postProcessPaymentRequest)
        {

            // The hash below joins the values as this dictionary enumerates them, so every field
            // added before it is part of the signed string. Add throws on a duplicate key.
            var dd = new Dictionary<string, string>();

            // Rounds with the default midpoint-to-even rule and then formats with the invariant
            // culture, so the separator is always a dot. For example, 123.456 becomes "123.46" and
            // 10.005 becomes "10.00".
            var cartTotal = Math.Round(postProcessPaymentRequest.Order.OrderTotal, 2);
            var amount = cartTotal.ToString("0.00", CultureInfo.InvariantCulture);
            string primaryCurrencyCodee = _currencyService.GetCurrencyById(_currencySettings.PrimaryStoreCurrencyId).CurrencyCode;

            var iPayHelper = new IPayHelper();
            var postPayment = new RemotePost();

            // These paths must match the routes in RouteProvider. One URL serves cancel, error and
            // success, so the outcome is read from the returned Status rather than from the URL.
            var returnUrl = _webHelper.GetStoreLocation() + "Plugins/PaymentIPay/RedirectResultHandler";
            var notificationUrl = _webHelper.GetStoreLocation() + "Plugins/PaymentIPay/NotificationResultHandler";

            // Uses the pickup point for pickup-in-store orders and the shipping address otherwise;
            // a missing id is passed as 0 through GetValueOrDefault.
            var address = _addressService.GetAddressById((postProcessPaymentRequest.Order.PickupInStore
                ? postProcessPaymentRequest.Order.PickupAddressId
                : postProcessPaymentRequest.Order.ShippingAddressId).GetValueOrDefault());

            dd.Add("SiteCode", _iPaySettings.SiteCode);
            // When no country is found the value is null, which Add accepts and string.Join below
            // treats as empty.
            dd.Add("CountryCode", _countryService.GetCountryByAddress(address)?.TwoLetterIsoCode);
            dd.Add("CurrencyCode", primaryCurrencyCodee);
            dd.Add("Amount", amount);
            // TransactionReference and BankReference both carry the numeric order id. Optional1
            // carries the order GUID, which ProcessPaymentResult parses to find the order again.
            dd.Add("TransactionReference", postProcessPaymentRequest.Order.Id.ToString());
            dd.Add("BankReference", postProcessPaymentRequest.Order.Id.ToString());
            dd.Add("Optional1", postProcessPaymentRequest.Order.OrderGuid.ToString());
            dd.Add("Optional5", "albelioCommerce4.3");
            // With a null address both name parts concatenate as empty, leaving a single space.
            dd.Add("Customer", address?.FirstName + " " + address?.LastName);
            dd.Add("CancelUrl", returnUrl);
            dd.Add("ErrorUrl", returnUrl);
            dd.Add("SuccessUrl", returnUrl);
            dd.Add("NotifyUrl", notificationUrl);
            // bool.ToString gives "True" or "False"; the lowercasing before hashing turns this
            // into "true" or "false".
            dd.Add("IsTest", _iPaySettings.IsTest.ToString());

            // The private key goes after all values and the whole string is lowercased before
            // hashing. For example, values "ABC" and "ZA" with key "Key" hash the input
            // "abczakey".
            var concatValue = string.Join(string.Empty, dd.Values) + _iPaySettings.PrivateKey;
            var value = iPayHelper.GetSha512HashedValue(concatValue.ToLower());
            // Added only after hashing, so the hash never covers itself.
            dd.Add("HashCheck", value);

            // PaymentUrl is used unchanged as the target, and every field, HashCheck included, is
            // copied into the form parameters.
            postPayment.Url = _iPaySettings.PaymentUrl;
            postPayment.FormName = "iPay";
            foreach (var k in dd)
            {
                postPayment.Params.Add(k.Key, k.Value);
            }
            postPayment.Post();
        }

        /// <summary>
        /// Handles returned gateway fields; notificationMethod labels how they arrived. The label
        /// and the result are written to a private order note before any check, so rejected results
        /// are recorded too. Checks stop at the first failure, in this order: hash, amount, site
        /// code, then status. A failed check sets PaymentStatus to Voided on the in-memory order,
        /// and this method does not save that change.
        /// </summary>
        public IPayProcessResult ProcessPaymentResult(IPayPaymentResult paymentResult, IOrderService orderService, string notificationMethod)
        {
            // is the payment result valid?
            var orderGuidStr = paymentResult.Optional1;

            var orderGuid = new Guid();
            var processResult = new IPayProcessResult();
            // If parsing fails, orderGuid stays Guid.Empty and the lookup runs with that value.
            var isValid = Guid.TryParse(orderGuidStr, out orderGuid);
            var paymentOrder = orderService.GetOrderByGuid(orderGuid);

            if (paymentOrder == null)
            {
                processResult.ErrorMessage = $"Order guid '{orderGuidStr}' is invalid";
                processResult.PaymentSuccess = false;
                return processResult;
            }

            // Set before the remaining checks, so the caller receives the order even when a later
            // check fails.
            processResult.PaymentOrder = paymentOrder;

            _orderService.InsertOrderNote(new OrderNote
            {
                OrderId = paymentOrder.Id,
                Note = $"{notificationMethod}{Environment.NewLine}{ paymentResult.ToString() }",
                DisplayToCustomer = false,
                CreatedOnUtc = DateTime.UtcNow
            });

            orderService.UpdateOrder(paymentOrder);

            // The hash is checked before any other returned field is relied on; ValidateConsistent
            // shows the exact input string.
            var consistent = ValidateConsistent(paymentResult);
            if (!consistent)
            {
                _orderService.InsertOrderNote(new OrderNote
                {
                    OrderId = paymentOrder.Id,
                    Note = "Ozow consistent invalid.",
                    DisplayToCustomer = false,
                    CreatedOnUtc = DateTime.UtcNow
                });
                processResult.PaymentOrder.PaymentStatus = PaymentStatus.Voided;
                processResult.PaymentSuccess = false;
                processResult.ErrorMessage = "Ozow consistent invalid.";
                return processResult;
            }

            // CreateSpecificCulture("") yields the invariant culture, so "150.00" parses as 150. A
            // null or non-numeric Amount throws here instead of producing a failed result.
            var payAmount = decimal.Parse(paymentResult.Amount, CultureInfo.CreateSpecificCulture(""));
            var margin = Math.Abs(payAmount - paymentOrder.OrderTotal);
            // Allows up to one cent of difference. A returned 100.00 against a total of 100.01
            // passes; against a total of 100.02 it fails.
            var isAmountConsistent = margin <= 0.01m;

            if (!isAmountConsistent) // If amount of pay is consistent
            {
                processResult.PaymentOrder.PaymentStatus = PaymentStatus.Voided;
                processResult.PaymentSuccess = false;
                processResult.ErrorMessage = $"Ozow amount {paymentResult.Amount} doesn't equal order total {paymentOrder.OrderTotal}";
                return processResult;
            }
            // Compares against the configured site code, ignoring case.
            if (!paymentResult.SiteCode.Equals(_iPaySettings.SiteCode, StringComparison.OrdinalIgnoreCase))
            {
                processResult.PaymentOrder.PaymentStatus = PaymentStatus.Voided;
                processResult.PaymentSuccess = false;
                processResult.ErrorMessage = "Site code received by Ozow (" + paymentResult.SiteCode + ") doesn't match merchant code in settings (" + _iPaySettings.SiteCode + ")";
                return processResult;
            }

            // Statuses are matched exactly and case-sensitively. A status not listed leaves
            // PaymentSuccess false and ErrorMessage null.
            switch (paymentResult.Status)
            {
                case "Created":
                case "PendingInvestigation":
                case "Pending":
                    processResult.ErrorMessage = "Payment status could not be confirmed, please contact the merchant to verify your order.";
                    processResult.PaymentSuccess = false;
                    break;
                case "Complete":
                    // Only Complete is confirmed through the API; when the API call itself fails,
                    // VerifyResultUsingApi still returns true.
                    var verified = VerifyResultUsingApi(paymentResult, paymentOrder, orderService);
                    if (verified)
                    {
                        processResult.PaymentSuccess = true;
                    }
                    else
                    {
                        processResult.ErrorMessage = "Payment status could not be confirmed, please contact the merchant to verify your order.";
                        processResult.PaymentSuccess = false;
                    }

                    // Runs after the success decision and leaves PaymentSuccess unchanged. It
                    // appends to whatever message is set (a null message concatenates as empty)
                    // and saves the order with Pending status.
                    if (paymentResult.IsTest)
                    {
                        // Test transactions can't be set to successful
                        processResult.ErrorMessage = processResult.ErrorMessage + "</br>The test was successful, however payments made in test mode cannot update the order status to successful.";
                        paymentOrder.OrderStatus = OrderStatus.Pending;
                        orderService.UpdateOrder(paymentOrder);
                    }
                    break;
                case "Cancelled":
                case "Unknown":
                case "Abandoned":
                case "Error":
                case "Log Error":
                case "Voided":
                    processResult.ErrorMessage = "Error completing payment or payment was cancelled.";
                    processResult.PaymentSuccess = false;
                    break;
            }

            return processResult;
        }

        /// <summary>
        /// Asks the GetTransaction endpoint for the transaction by site code and transaction id,
        /// blocking until the response arrives. It returns whether the reported status equals the
        /// returned Status, ignoring case. ApiUrl needs a trailing slash because the path is
        /// appended directly. isTest comes from the configured flag, not from the result, formatted
        /// as True or False.
        /// </summary>
        private bool VerifyResultUsingApi(IPayPaymentResult paymentResult, Order order, IOrderService orderService)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var client = new HttpClient();
            var request = new HttpRequestMessage
            {
                RequestUri = new Uri($"{_iPaySettings.ApiUrl}GetTransaction?siteCode={paymentResult.SiteCode}&transactionId={paymentResult.TransactionId}&isTest={_iPaySettings.IsTest}"),
                Method = HttpMethod.Get
            };
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // The API key is sent as an ApiKey header, not in the query string.
            request.Headers.Add("ApiKey", _iPaySettings.ApiKey);
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            var response = client.SendAsync(request).Result;
            if (!response.IsSuccessStatusCode)
            {
                _orderService.InsertOrderNote(new OrderNote
                {
                    OrderId = order.Id,
                    Note = "Ozow API error confirming successful payment, please verify if payment was successful.",
                    DisplayToCustomer = false,
                    CreatedOnUtc = DateTime.UtcNow
                });
                orderService.UpdateOrder(order);

                // Return true because we can't confirm, and need to rely on the original return parameters
                return true;
            }

            var body = response.Content.ReadAsStringAsync().Result;
            // Deserialized with Json.NET; only Status is compared.
            var verifyResult = Newtonsoft.Json.JsonConvert.DeserializeObject<IPayTransaction>(body);

            return verifyResult.Status.Equals(paymentResult.Status, StringComparison.OrdinalIgnoreCase);
        }

       /// <summary>
       /// Returns a value indicating whether payment method should be hidden during checkout
       /// </summary>
       /// <param name="cart">Shoping cart</param>
       /// <returns>true - hide; false - display.</returns>
        public bool HidePaymentMethod(IList<ShoppingCartItem> cart)
        {
            return false;
        }

        /// <summary>
        /// Gets additional handling fee
        /// </summary>
        /// <param name="cart">Shoping cart</param>
        /// <returns>Additional handling fee</returns>
        public decimal GetAdditionalHandlingFee(IList<ShoppingCartItem> cart)
        {
            // AdditionalFeePercentage chooses between a percentage of the cart and the fixed
            // AdditionalFee amount; the calculation itself is done by the payment service.
            var result = _paymentService.CalculateAdditionalFee(cart,
               _iPaySettings.AdditionalFee, _iPaySettings.AdditionalFeePercentage);

            return result;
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
        public bool CanRePostProcessPayment(Order order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            //let's ensure that at least 5 seconds passed after order is placed
            //P.S. there's no any particular reason for that. we just do it
            if ((DateTime.UtcNow - order.CreatedOnUtc).TotalSeconds < 5)
                return false;

            return true;
        }

        /// <summary>
        /// Validate payment form
        /// </summary>
        /// <param name="form">The parsed form values</param>
        /// <returns>List of validating errors</returns>
        public IList<string> ValidatePaymentForm(IFormCollection form)
        {
            var warnings = new List<string>();
            return warnings;
        }

        /// <summary>
        /// Get payment information
        /// </summary>
        /// <param name="form">The parsed form values</param>
        /// <returns>Payment info holder</returns>
        public ProcessPaymentRequest GetPaymentInfo(IFormCollection form)
        {
            var paymentInfo = new ProcessPaymentRequest();
            return paymentInfo;
        }

        /// <summary>
        /// Gets a configuration page URL
        /// </summary>
        public override string GetConfigurationPageUrl()
        {
            return $"{_webHelper.GetStoreLocation()}Admin/PaymentIPay/Configure";
        }

        /// <summary>
        /// Gets a name of a view component for displaying plugin in public store ("payment info" checkout step)
        /// </summary>
        /// <param name="viewComponentName">View component name</param>
        public void GetPublicViewComponent(out string viewComponentName)
        {
            // Must stay equal to the name returned by GetPublicViewComponentName.
            viewComponentName = "PaymentIPay";
        }

        /// <summary>
        /// Install the plugin
        /// </summary>
        public override void Install()
        {
            //settings
            var settings = new IPayPaymentSettings
            {
                IsTest = true
            };
            // Only IsTest is set. PaymentUrl and ApiUrl take their property defaults, while the
            // keys, site code and fee stay null or zero until configured.
            _settingService.SaveSetting(settings);

            //locales
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.IPay.Fields.RedirectionTip", "You will be redirected to Ozow to complete the order.");
            // These keys match ConfigurationModel's display names and are deleted one by one in
            // Uninstall, so a new key needs an entry in both methods.
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.IPay.Fields.IsTest", "Test Mode");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.IPay.Fields.IsTest.Hint", "Test transactions do not follow the complete payment process, you will be redirected to the Ozow site where you can select what response Ozow should return.");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.IPay.Fields.SiteCode", "Site code");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.IPay.Fields.PrivateKey", "Private key");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.IPay.Fields.ApiKey", "API key");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.IPay.Fields.AdditionalFee", "Additional fee");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.IPay.Fields.AdditionalFee.Hint", "Enter additional fee to charge your customers.");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.IPay.Fields.AdditionalFeePercentage", "Additional fee. Use percentage");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.IPay.Fields.AdditionalFeePercentage.Hint", "Determines whether to apply a percentage additional fee to the order total. If not enabled, a fixed value is used.");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.IPay.PaymentMethodDescription", "Pay by instant EFT");
            _localizationService.AddOrUpdatePluginLocaleResource("Plugins.Payments.IPay.Instructions", "<p><b>If you're using this gateway ensure that your primary store currency is supported by Ozow.</b><br /><br />To use Ozow please register as a merchant with us <a href=\"https://ozow.com/\" target=\"_blank\">here</a>.</p>");
            base.Install();
        }

        /// <summary>
        /// Uninstall the plugin
        /// </summary>
        public override void Uninstall()
        {
            //settings
            _settingService.DeleteSetting<IPayPaymentSettings>();

            //locales
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.IPay.Fields.RedirectionTip");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.IPay.Fields.IsTest");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.IPay.Fields.IsTest.Hint");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.IPay.Fields.SiteCode");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.IPay.Fields.PrivateKey");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.IPay.Fields.ApiKey");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.IPay.Fields.AdditionalFee");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.IPay.Fields.AdditionalFee.Hint");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.IPay.Fields.AdditionalFeePercentage");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.IPay.Fields.AdditionalFeePercentage.Hint");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.IPay.PaymentMethodDescription");
            _localizationService.DeletePluginLocaleResource("Plugins.Payments.IPay.Instructions");
            base.Uninstall();
        }

        /// <summary>
        /// Returns the same name as GetPublicViewComponent; keep the two in step.
        /// </summary>
        public string GetPublicViewComponentName()
        {
            return "PaymentIPay";
        }
        #endregion

        #region Properies

        /// <summary>
        /// Gets a value indicating whether capture is supported
        /// </summary>
        public bool SupportCapture
        {
            // Capture, partial refund, refund and void all report false, matching the methods
            // above that return errors.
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
            // Matches ProcessRecurringPayment and CancelRecurringPayment, which both return
            // errors.
            get { return RecurringPaymentType.NotSupported; }
        }

        /// <summary>
        /// Gets a payment method type
        /// </summary>
        public PaymentMethodType PaymentMethodType
        {
            // Redirection fits PostProcessPayment, which sends the customer's details to the
            // gateway rather than charging in ProcessPayment.
            get { return PaymentMethodType.Redirection; }
        }

        /// <summary>
        /// Gets a value indicating whether we should display a payment information page for this plugin
        /// </summary>
        public bool SkipPaymentInfo
        {
            // False, so the payment-info step is shown using the PaymentIPay view component.
            get { return false; }
        }

        /// <summary>
        /// Gets a payment method description that will be displayed on checkout pages in the public store
        /// </summary>
        public string PaymentMethodDescription
        {
            // Read on each access from the resource added in Install.
            get { return _localizationService.GetResource("Plugins.Payments.IPay.PaymentMethodDescription"); }
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Rebuilds the hash input from the returned fields in a fixed order and appends the
        /// private key. It lowercases the whole string, hashes it with SHA-512 and compares the
        /// result with Hash, ignoring case. Null fields append nothing, and IsTest appends True or
        /// False, which becomes true or false after lowercasing. Changing the append order changes
        /// every computed hash.
        /// </summary>
        private bool ValidateConsistent(IPayPaymentResult result)
        {
            var iPayHelper = new IPayHelper();

            var stringBuilder = new StringBuilder();
            stringBuilder.Append(result.SiteCode);
            stringBuilder.Append(result.TransactionId);
            stringBuilder.Append(result.TransactionReference);
            stringBuilder.Append(result.Amount);
            stringBuilder.Append(result.Status);
            stringBuilder.Append(result.Optional1);
            stringBuilder.Append(result.Optional2);
            stringBuilder.Append(result.Optional3);
            stringBuilder.Append(result.Optional4);
            stringBuilder.Append(result.Optional5);
            stringBuilder.Append(result.CurrencyCode);
            stringBuilder.Append(result.IsTest);
            stringBuilder.Append(result.StatusMessage);
            stringBuilder.Append(_iPaySettings.PrivateKey);
            var concatValue = stringBuilder.ToString();

            var hashedValue = iPayHelper.GetSha512HashedValue(concatValue.ToLower());
            return hashedValue.Equals(result.Hash, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
