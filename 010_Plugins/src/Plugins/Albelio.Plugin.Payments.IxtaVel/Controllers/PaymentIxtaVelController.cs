/*
 * Handles the admin settings form for the gateway and the customer's return from it. Configure
 * reads and writes the shared IxtaVelPaymentSettings through the setting service. PaymentInfo,
 * ValidatePaymentForm and GetPaymentInfo return empty results, so checkout collects nothing.
 * Return hashes the posted fields with the stored salt using IxtaVelHelper. Only when that hash
 * matches the posted one does it read the response code, then marks the order paid, shows a
 * failure view or shows the gateway's error text.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Domain.Payments;
using Albelio.Plugin.Payments.IxtaVel.Models;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Orders;
using Albelio.Services.Payments;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Security;
using System;

namespace Albelio.Plugin.Payments.IxtaVel.Controllers
{
    public class PaymentIxtaVelController : BasePaymentController
    {
        #region Fields
        private readonly ISettingService _settingService;
        private readonly IPaymentService _paymentService;
        private readonly IOrderService _orderService;
        private readonly IOrderProcessingService _orderProcessingService;
        /// <summary>
        /// The settings object whose properties Configure edits in place before saving it; Return
        /// reads Salt from it.
        /// </summary>
        private readonly IxtaVelPaymentSettings _IxtaVelPaymentSettings;
        private readonly PaymentSettings _paymentSettings;
        private readonly ILogger _logger;
        private readonly ILocalizationService _localizationService;

        #endregion

        #region Ctor

        public PaymentIxtaVelController(ISettingService settingService,
            IPaymentService paymentService, IOrderService orderService,
            IOrderProcessingService orderProcessingService,
            ILocalizationService localizationService, IxtaVelPaymentSettings IxtaVelPaymentSettings, PaymentSettings paymentSettings
            , ILogger logger)
        {
            this._settingService = settingService;
            this._paymentService = paymentService;
            this._orderService = orderService;
            this._orderProcessingService = orderProcessingService;
            this._IxtaVelPaymentSettings = IxtaVelPaymentSettings;
            this._localizationService = localizationService;
            this._paymentSettings = paymentSettings;
            this._logger = logger;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the form from stored settings; the TransactMode enum goes to the model as its
        /// integer value plus a select list of its members.
        /// </summary>
        [AdminAuthorize]
        [ChildActionOnly]
        public ActionResult Configure()
        {
            var model = new ConfigurationModel();
            model.Api_Key = _IxtaVelPaymentSettings.Api_Key;
            model.Salt = _IxtaVelPaymentSettings.Salt;
            model.TransactModeId = Convert.ToInt32(_IxtaVelPaymentSettings.TransactMode);
            model.TransactModeValues = _IxtaVelPaymentSettings.TransactMode.ToSelectList();
            return View("~/Plugins/Payments.IxtaVel/Views/PaymentIxtaVel/Configure.cshtml", model);
        }

        [HttpPost]
        [AdminAuthorize]
        [ChildActionOnly]
        public ActionResult Configure(ConfigurationModel model)
        {
            // An invalid post is answered with the stored settings, not the posted values.
            if (!ModelState.IsValid)
                return Configure();
            _IxtaVelPaymentSettings.Api_Key = model.Api_Key;
            _IxtaVelPaymentSettings.Salt = model.Salt;
            // The posted integer is cast straight back to the enum that the GET action converted
            // it from.
            _IxtaVelPaymentSettings.TransactMode = (TransactMode)model.TransactModeId;
            _settingService.SaveSetting(_IxtaVelPaymentSettings);
            SuccessNotification(_localizationService.GetResource("Admin.Plugins.Saved"));

            // Re-renders through the GET action, so the form shows the values just saved.
            return Configure();
        }

        /// <summary>
        /// Nothing is gathered before the redirect, so the view gets an empty model.
        /// </summary>
        [ChildActionOnly]
        public ActionResult PaymentInfo()
        {
            var model = new PaymentInfoModel();

            return View("~/Plugins/Payments.IxtaVel/Views/PaymentIxtaVel/PaymentInfo.cshtml", model);
        }

        /// <summary>
        /// No warnings are returned, so any form passes validation.
        /// </summary>
        [NonAction]
        public override IList<string> ValidatePaymentForm(FormCollection form)
        {
            var warnings = new List<string>();
            return warnings;
        }

        [NonAction]
        public override ProcessPaymentRequest GetPaymentInfo(FormCollection form)
        {
            var paymentInfo = new ProcessPaymentRequest();

            return paymentInfo;
        }

        /// <summary>
        /// Target of the return_url the processor posts to the gateway
        /// (Plugins/PaymentIxtaVel/Return).
        /// </summary>
        [ValidateInput(false)]
        public ActionResult Return(FormCollection form)
        {


            var processor = _paymentService.LoadPaymentMethodBySystemName("Payments.IxtaVel") as IxtaVelPaymentProcessor;
            // Throws unless the plugin is found, active and installed.
            if (processor == null || !processor.IsPaymentMethodActive(_paymentSettings) || !processor.PluginDescriptor.Installed)
                throw new AlbelioException("IxtaVel module cannot be loaded");

            IxtaVelHelper objpayu = new IxtaVelHelper();
            string[] keys = Request.Form.AllKeys;
            // Sorting makes gethash join the values in alphabetical key order; the processor's
            // outgoing HashData list is alphabetical too.
            Array.Sort(keys);

            IDictionary<string, string> data = new Dictionary<string, string>();
            for (int i = 0; i < keys.Length; i++)
            {
                data.Add(keys[i], form[keys[i]]);

            }
            // Blanking the received hash keeps it out of the hashed string, because gethash skips
            // empty values.
            data["hash"] = "";

            if (string.IsNullOrWhiteSpace(_IxtaVelPaymentSettings.Salt))
                throw new AlbelioException("IxtaVel Salt is not set");

            // gethash starts its string from data["salt"], so the salt must be added after the
            // check above.
            data.Add("salt", _IxtaVelPaymentSettings.Salt);
            string Hash_From_Server = form["hash"];
            string albelioResponse = form["response_code"];
            string response_message = form["response_message"];
            string[] hashVarsSeq = objpayu.gethash(keys, data);
            // The string begins with the salt; replacing it with a placeholder keeps the salt out
            // of the log message below.
            hashVarsSeq[0] = hashVarsSeq[0].Remove(0, data["salt"].Length);
            hashVarsSeq[0] = hashVarsSeq[0].Insert(0, "****************SALT********************");
            string Hash_from_Albelio = hashVarsSeq[0];
            string hash = hashVarsSeq[1];
            // The helper yields uppercase hex, and this is an exact, case-sensitive string
            // comparison.
            if (hash == Hash_From_Server)
            {
                if (albelioResponse == "0")
                {
                    var order = _orderService.GetOrderById(Convert.ToInt32(data["order_id"]));

                    // The order is marked paid only when the order service allows it, yet the
                    // customer is redirected to the completed page either way.
                    if (_orderProcessingService.CanMarkOrderAsPaid(order))
                    {
                        _orderProcessingService.MarkOrderAsPaid(order);
                    }
                    _logger.Information("Payment ₹" + data["amount"] + " successful for Order Id " + data["order_id"] + " and Transaction Id " + form["transaction_id"]);
                    return RedirectToRoute("CheckoutCompleted", new { orderId = order.Id });

                }
                else if (response_message == "Transaction Failed")
                {
                    _logger.Error("Payment unsuccessful for Order Id " + data["order_id"]);
                    return View("~/Plugins/Payments.IxtaVel/Views/PaymentIxtaVel/Failure.cshtml");

                }
                else
                {
                    // Keeps the text after the dash. For "Error - Card declined", IndexOf gives 5,
                    // x is 7 and y is the length minus 7, so the result is " Card declined", with
                    // its leading space.
                    int x = response_message.IndexOf(" - ") + 2;
                    int y = (response_message.Length) - x;
                    response_message = response_message.Substring(x, y);
                    var errMessage = new ErrorModel() { Error = response_message };
                    return View("~/Plugins/Payments.IxtaVel/Views/PaymentIxtaVel/Error.cshtml", errMessage);
                }

            }
            else
            {
                _logger.Error("Hash mis matched !,Hash Calculated with data sent by server is : " + Hash_from_Albelio);
                return View("~/Plugins/Payments.IxtaVel/Views/PaymentIxtaVel/Hash_Failure.cshtml");
            }
        }

        #endregion
    }
}
