/*
 * Tests the three payment plugins end to end. Each is configured through its own controller, a
 * pending order is inserted for it, its post-processing page is captured from the response output,
 * and answers from the gateway are replayed against its return action. WelmeMex and IxtaVel sign
 * the posted form and their answers with a SHA-512 hash salted by the configured salt, which Hash
 * recomputes; OmniKassa posts a Data string with a Seal from the controller's ComputeSeal. The
 * payment status is read in a new request after each answer, to show that only a correct answer
 * marks the order Paid.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Services.Orders;
using Albelio.Services.Payments;
using Autofac;
using Xunit;
using IxtaVel = Albelio.Plugin.Payments.IxtaVel;
using OmniKassa = Albelio.Plugin.Payments.OmniKassa;
using WelmeMex = Albelio.Plugin.Payments.WelmeMex;

namespace Albelio.Tests
{
    public class PaymentPluginsTests
    {
        /// <summary>
        /// A pending order of the signed-in customer, billed to an address with a state and a country
        /// </summary>
        private static int PlaceOrder(string paymentMethodSystemName, decimal orderTotal)
        {
            // The country and state are inserted first because the address refers to their ids.
            // The gateway form later sends the state's name and the country's three-letter code.
            using (var scope = Program.BeginRequest())
            {
                var country = new Country { Name = "India", ThreeLetterIsoCode = "IND" };
                scope.Resolve<IRepository<Country>>().Insert(country);
                var state = new StateProvince { CountryId = country.Id, Name = "Maharashtra" };
                scope.Resolve<IRepository<StateProvince>>().Insert(state);
                var address = new Address
                {
                    FirstName = "Asha", Email = "asha@example.test", CountryId = country.Id, StateProvinceId = state.Id, City = "Mumbai",
                    Address1 = "1 Marine Drive", ZipPostalCode = "400001", PhoneNumber = "5550100"
                };
                scope.Resolve<IRepository<Address>>().Insert(address);
                // The order is placed for the customer that Program.Start signs in, in Pending
                // status, so that a later return can move it to Paid.
                var order = new Order
                {
                    OrderGuid = Guid.NewGuid(), CustomerId = scope.Resolve<IWorkContext>().CurrentCustomer.Id, BillingAddressId = address.Id,
                    OrderStatus = OrderStatus.Pending, PaymentStatus = PaymentStatus.Pending, PaymentMethodSystemName = paymentMethodSystemName,
                    OrderTotal = orderTotal, CreatedOnUtc = DateTime.UtcNow.AddMinutes(-5)
                };
                scope.Resolve<IRepository<Order>>().Insert(order);
                return order.Id;
            }
        }

        /// <summary>
        /// The page the payment method answers an order's post-processing with: its form's action and fields
        /// </summary>
        private static (string Action, NameValueCollection Fields) PostProcess(int orderId)
        {
            // The request writes to this writer, and the flush inside the scope moves the page the
            // payment method wrote into it before the request ends.
            var output = new StringWriter();
            using (var scope = Program.BeginRequest(output))
            {
                scope.Resolve<IPaymentService>().PostProcessPayment(new PostProcessPaymentRequest { Order = scope.Resolve<IOrderService>().GetOrderById(orderId) });
                HttpContext.Current.Response.Flush();
            }
            var page = output.ToString();
            var fields = new NameValueCollection();
            // Hidden inputs are matched only in the exact layout name, type hidden, value. Values
            // are HTML-decoded so they compare with what was sent, and the form's action is the
            // first action attribute on the page.
            foreach (Match input in Regex.Matches(page, "<input name=\"([^\"]+)\" type=\"hidden\" value=\"([^\"]*)\">"))
                fields.Add(input.Groups[1].Value, HttpUtility.HtmlDecode(input.Groups[2].Value));
            return (Regex.Match(page, "action=\"([^\"]+)\"").Groups[1].Value, fields);
        }

        /// <summary>
        /// The gateways' hash: SHA-512 of the salt and the non-empty values of the fields sorted by name
        /// </summary>
        private static string Hash(string salt, NameValueCollection fields)
        {
            // Skips the hash field and any empty values, sorts the remaining keys ordinally, and
            // joins the salt and the values with '|'. For an answer from Answer the keys sort as
            // amount, order_id, response_code, response_message, transaction_id, giving
            // salt|amount|order_id|code|message|T1. The digest is written in upper-case hex.
            var values = fields.AllKeys.Where(k => k != "hash" && !string.IsNullOrEmpty(fields[k])).OrderBy(k => k, StringComparer.Ordinal).Select(k => fields[k]);
            using (var sha512 = SHA512.Create())
                return string.Concat(sha512.ComputeHash(Encoding.UTF8.GetBytes(string.Join("|", new[] { salt }.Concat(values)))).Select(b => b.ToString("X2")));
        }

        private static NameValueCollection Answer(int orderId, string amount, string code, string message, string salt)
        {
            // A gateway answer as the return action receives it. The transaction id is fixed, and
            // the hash covers the other fields with the given salt, so a different salt gives an
            // answer whose hash does not match.
            var answer = new NameValueCollection
            {
                ["order_id"] = orderId.ToString(), ["amount"] = amount, ["transaction_id"] = "T1", ["response_code"] = code, ["response_message"] = message
            };
            // Set after the other fields so the hash is not part of its own input.
            answer["hash"] = Hash(salt, answer);
            return answer;
        }

        private static PaymentStatus PaymentStatusOf(int orderId)
        {
            // Read in a new request scope, not the one that handled the answer.
            using (var scope = Program.BeginRequest())
                return scope.Resolve<IOrderService>().GetOrderById(orderId).PaymentStatus;
        }

        private static ActionResult WelmeMexReturn(NameValueCollection answer)
        {
            // The answer serves both as the controller's request form and as the action's
            // FormCollection argument.
            using (var scope = Program.BeginRequest())
                return Program.Controller<WelmeMex.Controllers.PaymentWelmeMexController>(scope, answer).Return(new FormCollection(answer));
        }

        [Fact]
        public void Order_paid_with_WelmeMex_posts_the_hashed_form_and_only_a_return_with_the_right_hash_and_amount_marks_it_paid()
        {
            using (var scope = Program.BeginRequest())
            {
                // Configuring answers the configuration view, whose model carries the saved salt.
                // LIVE is what the posted form's mode field must say.
                var configured = (ViewResult)Program.Controller<WelmeMex.Controllers.PaymentWelmeMexController>(scope)
                    .Configure(new WelmeMex.Models.ConfigurationModel { Api_Key = "welme-key", Salt = "welme-salt", TransactModeId = (int)WelmeMex.TransactMode.LIVE });
                Assert.Equal("welme-salt", ((WelmeMex.Models.ConfigurationModel)configured.Model).Salt);
            }
            var orderId = PlaceOrder("Payments.WelmeMex", 25.5m);

            var (action, fields) = PostProcess(orderId);
            Assert.Equal("https://pay.welmemex.in/v2/paymentrequest", action);
            // The total 25.5m is sent as "25.5", and the billing address supplies the state name
            // and the country code.
            Assert.Equal(new[] { "welme-key", "LIVE", orderId.ToString(), "25.5", "Maharashtra", "IND" },
                new[] { fields["api_key"], fields["mode"], fields["order_id"], fields["amount"], fields["state"], fields["country"] });
            // The form's own hash must equal the one recomputed from its fields with the
            // configured salt.
            Assert.Equal(Hash("welme-salt", fields), fields["hash"]);

            // Signed with another salt, the answer gets the hash failure view. Signed rightly but
            // with amount 1.00 against a total of 25.5, it gets a view whose name ends in
            // Failure.cshtml. Neither answer changes the status.
            var wrongHash = Answer(orderId, "25.5", "0", "Transaction successful", "another-salt");
            Assert.EndsWith("Hash_Failure.cshtml", ((ViewResult)WelmeMexReturn(wrongHash)).ViewName);
            var wrongAmount = Answer(orderId, "1.00", "0", "Transaction successful", "welme-salt");
            Assert.EndsWith("Failure.cshtml", ((ViewResult)WelmeMexReturn(wrongAmount)).ViewName);
            Assert.Equal(PaymentStatus.Pending, PaymentStatusOf(orderId));

            // The right salt, the matching amount and response code 0 together redirect to the
            // CheckoutCompleted route and mark the order Paid.
            var paid = (RedirectToRouteResult)WelmeMexReturn(Answer(orderId, "25.5", "0", "Transaction successful", "welme-salt"));
            Assert.Equal("CheckoutCompleted", paid.RouteName);
            Assert.Equal(PaymentStatus.Paid, PaymentStatusOf(orderId));
        }

        [Fact]
        public void Order_paid_with_IxtaVel_posts_to_its_gateway_and_a_failed_return_leaves_it_pending()
        {
            // Configured with its own salt, which both the posted hash and the answers must use.
            using (var scope = Program.BeginRequest())
                Program.Controller<IxtaVel.Controllers.PaymentIxtaVelController>(scope)
                    .Configure(new IxtaVel.Models.ConfigurationModel { Api_Key = "ixta-key", Salt = "ixta-salt", TransactModeId = (int)IxtaVel.TransactMode.TEST });
            var orderId = PlaceOrder("Payments.IxtaVel", 12.25m);

            var (action, fields) = PostProcess(orderId);
            Assert.Equal("https://biz.ixtavel.com/v2/paymentrequest", action);
            Assert.Equal(Hash("ixta-salt", fields), fields["hash"]);

            // Local helper for IxtaVel's return action, built the same way as WelmeMexReturn.
            ActionResult Return(NameValueCollection answer)
            {
                using (var scope = Program.BeginRequest())
                    return Program.Controller<IxtaVel.Controllers.PaymentIxtaVelController>(scope, answer).Return(new FormCollection(answer));
            }
            // A correctly hashed answer with response code 1 is a failed payment, giving the
            // failure view and leaving the order Pending. Code 0 then pays it.
            Assert.EndsWith("Failure.cshtml", ((ViewResult)Return(Answer(orderId, "12.25", "1", "Transaction Failed", "ixta-salt"))).ViewName);
            Assert.Equal(PaymentStatus.Pending, PaymentStatusOf(orderId));
            Assert.IsType<RedirectToRouteResult>(Return(Answer(orderId, "12.25", "0", "Transaction successful", "ixta-salt")));
            Assert.Equal(PaymentStatus.Paid, PaymentStatusOf(orderId));
        }

        [Fact]
        public void Order_paid_with_OmniKassa_posts_sealed_data_and_only_a_rightly_sealed_answer_marks_it_paid()
        {
            // With test mode on, the page's form action must be TestOmniKassaUrl. The checked
            // brands are sent comma-joined in the Data string.
            using (var scope = Program.BeginRequest())
                Program.Controller<OmniKassa.Controllers.PaymentOmniKassaController>(scope).Configure(new OmniKassa.Models.ConfigurationModel
                {
                    TestMode = true, TestOmniKassaUrl = "http://127.0.0.1:5210/omnikassa/paymentServlet", MerchantId = "m1", SecretKey = "omni-key",
                    SecretKeyVersion = "2", InterfaceVersion = "HP_1.0", NormalReturnUrl = "http://shop/return", AutomaticResponseUrl = "http://shop/report",
                    CheckedPaymentMeanBrandList = { "IDEAL", "VISA" }
                });
            var orderId = PlaceOrder("Payments.OmniKassa", 19.95m);

            var output = new StringWriter();
            using (var scope = Program.BeginRequest(output))
            {
                // Unlike the other two plugins, OmniKassa's page comes from its controller's
                // payment action for the order id, not from IPaymentService.
                Program.Controller<OmniKassa.Controllers.PaymentOmniKassaController>(scope).OmniKassaPayment(orderId, new FormCollection());
                HttpContext.Current.Response.Flush();
            }
            var page = output.ToString();
            Assert.Contains("action=\"http://127.0.0.1:5210/omnikassa/paymentServlet\"", page);
            // Data is a '|'-separated list of key=value pairs, and the total 19.95 is sent in
            // cents as amount=1995. The Seal field must equal ComputeSeal of the decoded Data with
            // the secret key.
            var data = HttpUtility.HtmlDecode(Regex.Match(page, "name=\"Data\" type=\"hidden\" value=\"([^\"]*)\"").Groups[1].Value);
            Assert.Contains("amount=1995|", data);
            Assert.Contains("|merchantId=m1|", data);
            Assert.Contains("|keyVersion=2|orderId=" + orderId + "|paymentMeanBrandList=IDEAL,VISA", data);
            Assert.Contains("name=\"Seal\" type=\"hidden\" value=\"" + OmniKassa.Controllers.PaymentOmniKassaController.ComputeSeal(data, "omni-key") + "\"", page);

            // Builds an answer with response code 00, sealed with the given key. Only the
            // configured key gives a seal the return action accepts.
            ActionResult Return(string seal)
            {
                var answer = "amount=1995|orderId=" + orderId + "|responseCode=00";
                var form = new NameValueCollection { ["Data"] = answer, ["Seal"] = OmniKassa.Controllers.PaymentOmniKassaController.ComputeSeal(answer, seal) };
                using (var scope = Program.BeginRequest())
                    return Program.Controller<OmniKassa.Controllers.PaymentOmniKassaController>(scope, form).OmniKassaReturn(new FormCollection(form));
            }
            // A seal made with another key gets the payment failed view and leaves the order
            // pending. The right seal redirects to CheckoutCompleted and marks the order Paid.
            Assert.EndsWith("PaymentFailed.cshtml", ((ViewResult)Return("another-key")).ViewName);
            Assert.Equal(PaymentStatus.Pending, PaymentStatusOf(orderId));
            Assert.Equal("CheckoutCompleted", ((RedirectToRouteResult)Return("omni-key")).RouteName);
            Assert.Equal(PaymentStatus.Paid, PaymentStatusOf(orderId));
        }
    }
}
