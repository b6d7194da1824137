/*
 * Handles the admin configuration screen, the checkout payment-info step and the gateway's return
 * post for the WelmeMex redirection payment. Configure reads and writes the shared
 * WelmeMexPaymentSettings through ISettingService. PaymentInfo, ValidatePaymentForm and
 * GetPaymentInfo collect nothing, because the customer pays on the gateway's page. Return is the
 * end of the flow that WelmeMexPaymentProcessor.PostProcessPayment starts. It rebuilds the SHA-512
 * hash from the posted fields and the stored salt with WelmeMexHelper, compares it with the posted
 * hash, and checks the amount against the order before marking the order paid.
 */
using Albelio.Core;
using Albelio.Core.Domain.Payments;
using Albelio.Plugin.Payments.WelmeMex.Models;
using Albelio.Services;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Orders;
using Albelio.Services.Payments;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Controllers;
using System;
using System.Collections.Generic;
using System.Web.Mvc;

namespace Albelio.Plugin.Payments.WelmeMex.Controllers
{
    public class PaymentWelmeMexController : BasePaymentController
    {
        #region Fields

        private readonly ISettingService _settingService;
        private readonly IPaymentService _paymentService;
        private readonly IOrderService _orderService;
        private readonly IOrderProcessingService _orderProcessingService;
        /// <summary>
        /// The Configure post writes Api_Key, Salt and TransactMode on this object, and Return
        /// reads the salt from it.
        /// </summary>
        private readonly WelmeMexPaymentSettings _WelmeMexPaymentSettings;
        /// <summary>
        /// Store-wide payment settings, used only to ask whether this method is active in Return.
        /// </summary>
        private readonly PaymentSettings _paymentSettings;
        private readonly ILogger _logger;
        private readonly ILocalizationService _localizationService;

        #endregion

        #region Constructors

        public PaymentWelmeMexController(ISettingService settingService,
            IPaymentService paymentService, IOrderService orderService, IOrderProcessingService orderProcessingService,
            ILocalizationService localizationService, WelmeMexPaymentSettings WelmeMexPaymentSettings, PaymentSettings paymentSettings,
            ILogger logger)
        {
            this._settingService = settingService;
            this._paymentService = paymentService;
            this._orderService = orderService;
            this._orderProcessingService = orderProcessingService;
            this._WelmeMexPaymentSettings = WelmeMexPaymentSettings;
            this._localizationService = localizationService;
            this._paymentSettings = paymentSettings;
            this._logger = logger;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Renders the admin form from the stored settings. As a child action it can only be
        /// rendered from another view, not requested by URL, and AdminAuthorize limits it to
        /// administrators. The mode goes to the view twice: as its integer (0 for TEST, 1 for LIVE)
        /// for the selected value, and as a select list for the drop-down.
        /// </summary>
        [AdminAuthorize]
        [ChildActionOnly]
        public ActionResult Configure()
        {
            ConfigurationModel model = new ConfigurationModel();
            model.Api_Key = _WelmeMexPaymentSettings.Api_Key;
            model.Salt = _WelmeMexPaymentSettings.Salt;
            model.TransactModeId = Convert.ToInt32(_WelmeMexPaymentSettings.TransactMode);
            model.TransactModeValues = _WelmeMexPaymentSettings.TransactMode.ToSelectList(true);
            return View("~/Plugins/Payments.WelmeMex/Views/PaymentWelmeMex/Configure.cshtml", model);
        }

        /// <summary>
        /// Writes the posted key, salt and mode into the settings object and saves it, then shows
        /// the form again with a success notification.
        /// </summary>
        [HttpPost]
        [AdminAuthorize]
        [ChildActionOnly]
        public ActionResult Configure(ConfigurationModel model)
        {
            // On a validation error it returns the GET action, which rebuilds the model from the
            // stored settings, so nothing is saved.
            if (!ModelState.IsValid)
                return Configure();

            //save settings
            _WelmeMexPaymentSettings.Api_Key = model.Api_Key;
            _WelmeMexPaymentSettings.Salt = model.Salt;
            // The cast keeps the integer as it is; 0 and 1 are the defined modes.
            _WelmeMexPaymentSettings.TransactMode = (TransactMode)model.TransactModeId;
            _settingService.SaveSetting(_WelmeMexPaymentSettings);
            SuccessNotification(_localizationService.GetResource("Admin.Plugins.Saved"));
            return Configure();
        }

        /// <summary>
        /// Shows an empty model at the payment-info step; nothing is gathered here because the
        /// customer is redirected to pay.
        /// </summary>
        [ChildActionOnly]
        public ActionResult PaymentInfo()
        {
            var model = new PaymentInfoModel();
            return View("~/Plugins/Payments.WelmeMex/Views/PaymentWelmeMex/PaymentInfo.cshtml", model);
        }

        /// <summary>
        /// Nothing is entered at the payment-info step, so the warning list is always empty.
        /// NonAction keeps this override from being reachable as an action.
        /// </summary>
        [NonAction]
        public override IList<string> ValidatePaymentForm(FormCollection form)
        {
            var warnings = new List<string>();
            return warnings;
        }

        /// <summary>
        /// Returns a blank request, since the payment details are supplied on the gateway page
        /// after PostProcessPayment sends the customer there.
        /// </summary>
        [NonAction]
        public override ProcessPaymentRequest GetPaymentInfo(FormCollection form)
        {
            var paymentInfo = new ProcessPaymentRequest();
            return paymentInfo;
        }


        /// <summary>
        /// Receives the gateway's form post at the Return route. ValidateInput(false) turns off
        /// ASP.NET request validation, so posted values with markup-like characters do not fail the
        /// request before the hash check.
        /// </summary>
        [ValidateInput(false)]
        public ActionResult Return(FormCollection form)
        {
            // Refuses the post unless the plugin is loaded, active under the store's payment
            // settings and installed; each failing case throws AlbelioException.
            var processor = _paymentService.LoadPaymentMethodBySystemName("Payments.WelmeMex") as WelmeMexPaymentProcessor;
            if (processor == null || !processor.IsPaymentMethodActive(_paymentSettings) || !processor.PluginDescriptor.Installed)
                throw new AlbelioException("WelmeMex module cannot be loaded");
            var x = new WelmeMexHelper();
            // Sorting the posted names gives the column order for the hash. That order has to
            // match the alphabetical field list PostProcessPayment hashes on the way out.
            string[] form_hash_data_keys = Request.Form.AllKeys;
            Array.Sort(form_hash_data_keys);
            IDictionary<string, string> sortedParamList = new Dictionary<string, string>();

            // Copies every posted field, keyed by name, into the dictionary that gethash reads.
            foreach (string form_hash_data_key in form_hash_data_keys)
            {
                sortedParamList.Add(form_hash_data_key, form[form_hash_data_key]);
            }
            // Blanking this entry keeps the gateway's own hash out of the recomputed string,
            // because gethash skips empty values.
            sortedParamList["hash"] = "";
            // The salt must be configured, and Install stores none, so Return throws here until an
            // administrator sets it.
            if (string.IsNullOrWhiteSpace(_WelmeMexPaymentSettings.Salt))
                throw new AlbelioException("WelmeMex Salt is not set");
            // gethash starts the string from this entry, and the salt is not among the sorted
            // column names, so it appears only once. If the post itself carried a salt field, this
            // Add would throw on the duplicate key.
            sortedParamList.Add("salt", _WelmeMexPaymentSettings.Salt.ToString());
            string server_hash = form["hash"];
            string response_code = form["response_code"];
            string response_message = form["response_message"];

            // Element 0 is the salt followed by the pipe-joined values, and element 1 is its
            // upper-case SHA-512 hex. For example, salt S with posted amount 10.00, currency INR
            // and the blanked hash gives S|10.00|INR.
            string[] return_input_hash_array = x.gethash(form_hash_data_keys, sortedParamList);

            // Replaces the leading salt characters with a fixed mask, so the string logged on a
            // mismatch does not contain the salt.
            return_input_hash_array[0] = return_input_hash_array[0].Remove(0, sortedParamList["salt"].Length);
            return_input_hash_array[0] = return_input_hash_array[0].Insert(0, "****************SALT********************");
            string temp_hash = return_input_hash_array[0];
            string local_hash = return_input_hash_array[1];
            // The comparison is ordinal and case-sensitive, so the posted hash must be the same
            // upper-case hex that Generatehash512 produces.
            if (local_hash == server_hash)
            {
                if (response_code == "0")//Payment status =  successfull
                {
                    // order_id must be present and numeric, or the lookup or Convert.ToInt32
                    // throws before any check runs.
                    var order = _orderService.GetOrderById(Convert.ToInt32(sortedParamList["order_id"]));
                    string returnedAmount;
                    decimal paidAmount;
                    // Rejects an unknown order and a missing, unparsable or different amount. The
                    // amount is parsed with the current culture and compared as a decimal with the
                    // order total rounded to two places. So 10.5 matches a total of 10.50, and a
                    // total of 10.125 rounds to even, giving 10.12.
                    if (order == null
                        || !sortedParamList.TryGetValue("amount", out returnedAmount)
                        || !decimal.TryParse(returnedAmount, out paidAmount)
                        || paidAmount != Math.Round(order.OrderTotal, 2))
                    {
                        _logger.Error("Paid amount does not match the order total for Order Id " + sortedParamList["order_id"]);
                        return View("~/Plugins/Payments.WelmeMex/Views/PaymentWelmeMex/Failure.cshtml");
                    }
                    // Marks the order paid only when the order processing service allows it.
                    // Otherwise the order is left as it is, and the customer is still sent to the
                    // completion page.
                    if (_orderProcessingService.CanMarkOrderAsPaid(order))
                    {
                        _orderProcessingService.MarkOrderAsPaid(order);
                    }
                    _logger.Information("Payment ₹" + sortedParamList["amount"] + " successful for Order Id " + sortedParamList["order_id"] + " and Transaction Id " + form["transaction_id"]);
                    return RedirectToRoute("CheckoutCompleted", new { orderId = order.Id });
                }
                else if (response_message != "0")
                {
                    // Reached for any response code other than "0" when the response message is
                    // not exactly "0".
                    _logger.Error("Payment unsuccessful for Order Id " + sortedParamList["order_id"]);
                    return View("~/Plugins/Payments.WelmeMex/Views/PaymentWelmeMex/Failure.cshtml");
                }
                else
                {
                    // Reached only for a response code other than "0" whose response message is
                    // exactly "0"; the error view shows that message.
                    var model = new ErrorModel();
                    model.Error = response_message;
                    return View("~/Plugins/Payments.WelmeMex/Views/PaymentWelmeMex/Error.cshtml", model);
                }
            }
            else
            {
                // Logs the masked hash input and shows the hash-failure view without touching the
                // order.
                _logger.Error("Hash mis matched !,Hash Calculated with data sent by server is : " + temp_hash);
                return View("~/Plugins/Payments.WelmeMex/Views/PaymentWelmeMex/Hash_Failure.cshtml");
            }
        }
        #endregion
    }
}
