/*
 * Handles the OmniKassa payment flow and its admin pages. The admin actions copy the injected
 * OmniKassaPaymentSettings to and from view models, and save that same object through the setting
 * service. At checkout, OmniKassaPayment builds a key=value|key=value data string for a pending
 * order, seals it with ComputeSeal and posts it to OmniKassa with RemotePost. OmniKassa answers
 * through OmniKassaReturn (the customer's browser) and OmniKassaReport (server to server). Both
 * check the seal in ReadSealedData and then let ProcessAnswer mark the order as paid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Domain.Payments;
using Albelio.Plugin.Payments.OmniKassa.Models;
using Albelio.Plugin.Payments.OmniKassa.Validators;
using Albelio.Services.Configuration;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Orders;
using Albelio.Services.Payments;
using Albelio.Web.Framework.Controllers;

namespace Albelio.Plugin.Payments.OmniKassa.Controllers
{
    public class PaymentOmniKassaController : BasePaymentController
    {
        private const string ViewsPath = "~/Plugins/Payments.OmniKassa/Views/PaymentOmniKassa/";

        /// <summary>
        /// The payment means OmniKassa offers; each has its label in the settings property of its name
        /// </summary>
        private static readonly string[] PaymentMeanBrands = { "IDEAL", "VISA", "MASTERCARD", "MAESTRO", "MINITIX", "INCASSO", "REMBOURS", "ACCEPTGIRO" };

        private readonly ISettingService _settingService;
        private readonly IOrderService _orderService;
        private readonly IOrderProcessingService _orderProcessingService;
        private readonly ILocalizationService _localizationService;
        private readonly IWorkContext _workContext;
        private readonly ILogger _logger;
        private readonly OmniKassaPaymentSettings _omniKassaPaymentSettings;

        public PaymentOmniKassaController(ISettingService settingService, IOrderService orderService,
            IOrderProcessingService orderProcessingService, ILocalizationService localizationService,
            IWorkContext workContext, ILogger logger, OmniKassaPaymentSettings omniKassaPaymentSettings)
        {
            this._settingService = settingService;
            this._orderService = orderService;
            this._orderProcessingService = orderProcessingService;
            this._localizationService = localizationService;
            this._workContext = workContext;
            this._logger = logger;
            this._omniKassaPaymentSettings = omniKassaPaymentSettings;
        }

        #region Utilities

        /// <summary>
        /// A null list counts as empty and empty entries are dropped, so "IDEAL,,VISA" gives IDEAL
        /// and VISA. Entries are not trimmed, so " VISA" keeps its space.
        /// </summary>
        private IList<string> ChosenBrands =>
            (_omniKassaPaymentSettings.PaymentMeanBrandList ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

        private string GetLabel(string brand)
        {
            // Matches the brand to a settings property ignoring case, so MASTERCARD finds
            // MasterCard. With no such property, or a null label, the brand code itself is shown.
            var property = typeof(OmniKassaPaymentSettings).GetProperties().FirstOrDefault(p => p.Name.Equals(brand, StringComparison.OrdinalIgnoreCase));
            return property?.GetValue(_omniKassaPaymentSettings) as string ?? brand;
        }

        private PaymentInfoModel PreparePaymentInfoModel()
        {
            // Keys are the brand codes sent to OmniKassa and values are their labels; a brand
            // listed twice makes ToDictionary throw.
            return new PaymentInfoModel
            {
                RedirectionTip = _omniKassaPaymentSettings.RedirectionTip,
                IsPaymentMethodUserChoice = _omniKassaPaymentSettings.IsPaymentMethodUserChoice,
                AvailablePaymentsMethods = ChosenBrands.ToDictionary(brand => brand, GetLabel)
            };
        }

        /// <summary>
        /// The seal of OmniKassa's data: the SHA-256 hash (hex) of the data followed by the secret key
        /// </summary>
        public static string ComputeSeal(string data, string secretKey)
        {
            // Gives 64 lower-case hex characters; the secret key enters only the hash, never the
            // posted data.
            using (var sha256 = SHA256.Create())
                return string.Concat(sha256.ComputeHash(Encoding.UTF8.GetBytes(data + secretKey)).Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// The fields of sealed data ("key=value|key=value"), or null where the seal is wrong
        /// </summary>
        private IDictionary<string, string> ReadSealedData(FormCollection form)
        {
            // A missing Data field becomes empty, so the seal check still runs, and a missing or
            // wrong Seal answers null.
            var data = form["Data"] ?? "";
            // Case is ignored, so an upper-case hex seal matches the lower-case one that
            // ComputeSeal gives.
            if (!string.Equals(ComputeSeal(data, _omniKassaPaymentSettings.SecretKey), form["Seal"], StringComparison.OrdinalIgnoreCase))
            {
                _logger.Error("OmniKassa: the seal of the answer is wrong: " + data);
                return null;
            }
            // Each field is split at its first '=' only, so values may hold '='. Fields without
            // '=' are dropped, and a repeated key makes ToDictionary throw. For example,
            // "orderId=12|responseCode=00|x" gives orderId 12 and responseCode 00.
            return data.Split('|').Select(field => field.Split(new[] { '=' }, 2)).Where(kv => kv.Length == 2)
                .ToDictionary(kv => kv[0], kv => kv[1]);
        }

        /// <summary>
        /// Marks the order of a successful sealed answer as paid; false where the answer is not one of a payment
        /// </summary>
        private bool ProcessAnswer(IDictionary<string, string> fields, out int orderId)
        {
            // Set first so that every early return leaves a defined value; the failure page then
            // shows 0 where no order id could be read.
            orderId = 0;
            // Wrongly sealed data (fields null), or an orderId that is absent or not a number,
            // fails here without a further log line.
            if (fields == null || !fields.TryGetValue("orderId", out var orderIdValue) || !int.TryParse(orderIdValue, out orderId))
                return false;
            var order = _orderService.GetOrderById(orderId);
            // Only responseCode "00" counts as a successful payment; an unknown order fails the
            // same way.
            if (order == null || !fields.TryGetValue("responseCode", out var responseCode) || responseCode != "00")
            {
                _logger.Error("OmniKassa: payment unsuccessful for Order Id " + orderId);
                return false;
            }
            // Both the customer's return and the server report reach this line for the same order.
            // The order is therefore marked only where CanMarkOrderAsPaid allows, and the answer
            // counts as a success either way.
            if (_orderProcessingService.CanMarkOrderAsPaid(order))
                _orderProcessingService.MarkOrderAsPaid(order);
            _logger.Information("OmniKassa: payment successful for Order Id " + orderId);
            return true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Admin-only child action: fills the model from the stored settings, together with every
        /// offered brand and the ones already chosen.
        /// </summary>
        [AdminAuthorize]
        [ChildActionOnly]
        public ActionResult Configure()
        {
            var settings = _omniKassaPaymentSettings;
            var model = new ConfigurationModel
            {
                OmniKassaUrl = settings.OmniKassaUrl,
                TestOmniKassaUrl = settings.TestOmniKassaUrl,
                MerchantId = settings.MerchantId,
                NormalReturnUrl = settings.NormalReturnUrl,
                AutomaticResponseUrl = settings.AutomaticResponseUrl,
                InterfaceVersion = settings.InterfaceVersion,
                AdditionalFee = settings.AdditionalFee,
                AdditionalFeePercentage = settings.AdditionalFeePercentage,
                MinimumAmount = settings.MinimumAmount,
                SecretKey = settings.SecretKey,
                SecretKeyVersion = settings.SecretKeyVersion,
                TestMode = settings.TestMode,
                RedirectionTip = settings.RedirectionTip,
                IsPaymentMethodUserChoice = settings.IsPaymentMethodUserChoice,
                Ideal = settings.Ideal,
                Visa = settings.Visa,
                MasterCard = settings.MasterCard,
                Maestro = settings.Maestro,
                MiniTix = settings.MiniTix,
                Incasso = settings.Incasso,
                Rembours = settings.Rembours,
                Acceptgiro = settings.Acceptgiro
            };
            model.AvailablePaymentMeanBrandList.AddRange(PaymentMeanBrands);
            model.ChoosenPaymentMeanBrandList.AddRange(ChosenBrands);
            return View(ViewsPath + "Configure.cshtml", model);
        }

        [HttpPost]
        [AdminAuthorize]
        [ChildActionOnly]
        public ActionResult Configure(ConfigurationModel model)
        {
            // An invalid post re-renders through the GET action, which rebuilds the model from the
            // stored settings; the errors stay in ModelState.
            if (!ModelState.IsValid)
                return Configure();

            var settings = _omniKassaPaymentSettings;
            settings.OmniKassaUrl = model.OmniKassaUrl;
            settings.TestOmniKassaUrl = model.TestOmniKassaUrl;
            settings.MerchantId = model.MerchantId;
            settings.NormalReturnUrl = model.NormalReturnUrl;
            settings.AutomaticResponseUrl = model.AutomaticResponseUrl;
            settings.InterfaceVersion = model.InterfaceVersion;
            settings.AdditionalFee = model.AdditionalFee;
            settings.AdditionalFeePercentage = model.AdditionalFeePercentage;
            settings.MinimumAmount = model.MinimumAmount;
            settings.SecretKey = model.SecretKey;
            settings.SecretKeyVersion = model.SecretKeyVersion;
            settings.TestMode = model.TestMode;
            settings.RedirectionTip = model.RedirectionTip;
            settings.IsPaymentMethodUserChoice = model.IsPaymentMethodUserChoice;
            // Keeps only checked values that are offered brands, in their posted order: checked
            // VISA, FOO and IDEAL are stored as "VISA,IDEAL".
            settings.PaymentMeanBrandList = string.Join(",", model.CheckedPaymentMeanBrandList.Where(PaymentMeanBrands.Contains));
            settings.Ideal = model.Ideal;
            settings.Visa = model.Visa;
            settings.MasterCard = model.MasterCard;
            settings.Maestro = model.Maestro;
            settings.MiniTix = model.MiniTix;
            settings.Incasso = model.Incasso;
            settings.Rembours = model.Rembours;
            settings.Acceptgiro = model.Acceptgiro;
            // The injected settings object is changed in place before it is saved, so the GET
            // action called below shows the new values.
            _settingService.SaveSetting(settings);
            SuccessNotification(_localizationService.GetResource("Admin.Plugins.Saved"));

            return Configure();
        }

        /// <summary>
        /// The texts shown to the customer (redirection tip, payment mean labels) in the working language
        /// </summary>
        [AdminAuthorize]
        public ActionResult EditPopup()
        {
            var settings = _omniKassaPaymentSettings;
            var model = new ConfigurationLocalizedModel
            {
                LanguageId = _workContext.WorkingLanguage.Id,
                RedirectionTip = settings.RedirectionTip,
                Ideal = settings.Ideal,
                Visa = settings.Visa,
                MasterCard = settings.MasterCard,
                Maestro = settings.Maestro,
                MiniTix = settings.MiniTix,
                Incasso = settings.Incasso,
                Rembours = settings.Rembours,
                Acceptgiro = settings.Acceptgiro
            };
            return View(ViewsPath + "EditPopup.cshtml", model);
        }

        [HttpPost]
        [AdminAuthorize]
        public ActionResult EditPopup(ConfigurationLocalizedModel model)
        {
            var settings = _omniKassaPaymentSettings;
            settings.RedirectionTip = model.RedirectionTip;
            settings.Ideal = model.Ideal;
            settings.Visa = model.Visa;
            settings.MasterCard = model.MasterCard;
            settings.Maestro = model.Maestro;
            settings.MiniTix = model.MiniTix;
            settings.Incasso = model.Incasso;
            settings.Rembours = model.Rembours;
            settings.Acceptgiro = model.Acceptgiro;
            _settingService.SaveSetting(settings);
            // Set only after a save, so the view can tell a saved post from the first display.
            ViewData["RefreshPage"] = true;
            return View(ViewsPath + "EditPopup.cshtml", model);
        }

        [ChildActionOnly]
        public ActionResult PaymentInfo()
        {
            return View(ViewsPath + "PaymentInfo.cshtml", PreparePaymentInfoModel());
        }

        [NonAction]
        public override IList<string> ValidatePaymentForm(FormCollection form)
        {
            // Validates only the two values the validator needs: whether the customer chooses the
            // mean, and the mean posted with the form. The error messages form the answer, which
            // is empty when the form is valid.
            var model = new PaymentInfoModel
            {
                IsPaymentMethodUserChoice = _omniKassaPaymentSettings.IsPaymentMethodUserChoice,
                SelectedPaymentMethod = form["SelectedPaymentMethod"]
            };
            var validationResult = new PaymentInfoValidator(_localizationService).Validate(model);
            return validationResult.Errors.Select(error => error.ErrorMessage).ToList();
        }

        [NonAction]
        public override ProcessPaymentRequest GetPaymentInfo(FormCollection form)
        {
            // The request carries nothing from the form; where the customer chooses the mean,
            // OmniKassaPayment reads it again from its own form.
            return new ProcessPaymentRequest();
        }

        /// <summary>
        /// Posts a pending order of the customer to OmniKassa; where the customer chooses the payment mean, asks for it first
        /// </summary>
        public ActionResult OmniKassaPayment(int orderId, FormCollection form)
        {
            var order = _orderService.GetOrderById(orderId);
            // Answers 401 for an unknown or deleted order, and for another customer's order.
            if (order == null || order.Deleted || order.CustomerId != _workContext.CurrentCustomer.Id)
                return new HttpUnauthorizedResult();
            // An order that is no longer pending, for example one already paid, goes to the
            // completed page instead of being posted again.
            if (order.PaymentStatus != PaymentStatus.Pending)
                return RedirectToRoute("CheckoutCompleted", new { orderId = order.Id });

            var model = PreparePaymentInfoModel();
            model.SelectedPaymentMethod = form["SelectedPaymentMethod"];
            if (model.IsPaymentMethodUserChoice)
            {
                // When the customer chooses, a GET shows the choice form, and only its POST goes
                // on.
                if (Request.HttpMethod != "POST")
                    return View(ViewsPath + "OmniKassaPayment.cshtml", model);
                foreach (var error in new PaymentInfoValidator(_localizationService).Validate(model).Errors)
                    ModelState.AddModelError("", error.ErrorMessage);
                // The chosen value must also be one of the configured brands, so a posted mean
                // outside the list shows the form again.
                if (!ModelState.IsValid || !model.AvailablePaymentsMethods.ContainsKey(model.SelectedPaymentMethod))
                    return View(ViewsPath + "OmniKassaPayment.cshtml", model);
            }

            var settings = _omniKassaPaymentSettings;
            // Amount is in cents, rounded to even at the half: 19.99 gives 1999 and 0.125 gives
            // 12. The transaction reference is the order id, an x and the UTC time to the second,
            // so each post of the same order gets a new reference unless two fall in one second.
            // The brand list is the chosen mean, or every configured brand.
            var data = string.Join("|",
                "amount=" + ((long)Math.Round(order.OrderTotal * 100)).ToString(CultureInfo.InvariantCulture),
                "currencyCode=978", //OmniKassa takes euros (ISO 4217 number)
                "merchantId=" + settings.MerchantId,
                "normalReturnUrl=" + settings.NormalReturnUrl,
                "automaticResponseUrl=" + settings.AutomaticResponseUrl,
                "transactionReference=" + order.Id + "x" + DateTime.UtcNow.ToString("yyyyMMddHHmmss"),
                "keyVersion=" + settings.SecretKeyVersion,
                "orderId=" + order.Id,
                "paymentMeanBrandList=" + (model.IsPaymentMethodUserChoice ? model.SelectedPaymentMethod : string.Join(",", ChosenBrands)));

            // TestMode picks the test address. The seal is computed over exactly the data string
            // posted, and the secret key stays out of the form.
            var post = new RemotePost
            {
                FormName = "OmniKassaForm",
                Url = settings.TestMode ? settings.TestOmniKassaUrl : settings.OmniKassaUrl
            };
            post.Add("Data", data);
            post.Add("InterfaceVersion", settings.InterfaceVersion);
            post.Add("Seal", ComputeSeal(data, settings.SecretKey));
            post.Post();
            return new EmptyResult();
        }

        /// <summary>
        /// The customer comes back from OmniKassa
        /// </summary>
        [ValidateInput(false)]
        public ActionResult OmniKassaReturn(FormCollection form)
        {
            // ValidateInput(false) lets the raw Data through request validation. Success leads to
            // the completed page; otherwise the failure page shows the order id, which is 0 where
            // none was read.
            if (ProcessAnswer(ReadSealedData(form), out var orderId))
                return RedirectToRoute("CheckoutCompleted", new { orderId = orderId });
            return View(ViewsPath + "PaymentFailed.cshtml", new PaymentFailedModel { OrderId = orderId });
        }

        /// <summary>
        /// OmniKassa reports the result of a payment (server to server)
        /// </summary>
        [ValidateInput(false)]
        public ActionResult OmniKassaReport(FormCollection form)
        {
            // A wrong seal answers 400; a correctly sealed answer gets an empty 200 reply whatever
            // ProcessAnswer decides.
            var fields = ReadSealedData(form);
            if (fields == null)
                return new HttpStatusCodeResult(400);
            ProcessAnswer(fields, out _);
            return Content("");
        }

        #endregion
    }
}
