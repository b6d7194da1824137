using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Albelio.Admin.Controllers;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Fenmetor;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Services.Orders;
using Albelio.Web.Controllers;
using Albelio.Web.Models.Fenmetor.Giftcards;
using Autofac;
using Xunit;

namespace Albelio.Tests
{
    public class GiftcardsTests
    {
        /// <summary>
        /// Runs one action in its own request. The controller is resolved from that request's
        /// scope, and disposing the scope on leaving ends the request and clears
        /// HttpContext.Current. Given an output writer, the request writes its response there,
        /// which is how a gateway's form is captured.
        /// </summary>
        private static T InRequest<T>(Func<ILifetimeScope, GiftcardsController, T> action, TextWriter output = null)
        {
            using (var scope = Program.BeginRequest(output))
                return action(scope, Program.Controller<GiftcardsController>(scope));
        }

        /// <summary>
        /// The balance check's result has its Data read as the message string, e.g. "Remaining
        /// balance: $25.00" or "Code does not exist".
        /// </summary>
        private static string Balance(string code) => (string)InRequest((s, c) => c.CheckBalance(code)).Data;

        /// <summary>
        /// The signed-in customer's billing address (a state of a country)
        /// </summary>
        private static void GiveBillingAddress()
        {
            // Inserts a country, a state of it and an address in one request, then points the
            // current customer's billing address at it. Each insert sets the id that the next
            // record refers to, so the order of the inserts matters. The returned 0 is unused and
            // exists only because InRequest needs a result.
            InRequest((scope, c) =>
            {
                var country = new Country { Name = "Indonesia", ThreeLetterIsoCode = "IDN" };
                scope.Resolve<IRepository<Country>>().Insert(country);
                var state = new StateProvince { CountryId = country.Id, Name = "DKI Jakarta" };
                scope.Resolve<IRepository<StateProvince>>().Insert(state);
                var address = new Address { FirstName = "Rina", Email = "rina@example.test", CountryId = country.Id, StateProvinceId = state.Id, City = "Jakarta" };
                scope.Resolve<IRepository<Address>>().Insert(address);
                var customer = scope.Resolve<IWorkContext>().CurrentCustomer;
                customer.BillingAddressId = address.Id;
                scope.Resolve<IRepository<Customer>>().Update(customer);
                return 0;
            });
        }

        [Fact]
        public void Customer_buys_an_e_gift_card_by_value_an_order_is_placed_and_the_activated_card_shows_its_balance()
        {
            // Runs first, so the customer has a billing address before the order is placed.
            GiveBillingAddress();
            var next = InRequest((s, c) =>
            {
                // The first form comes with no card type chosen (-1), and its currency list
                // supplies the id that is posted back below.
                var form = (GiftcardViewModel)((ViewResult)c.Index()).Model;
                Assert.Equal(-1, form.GiftCardTypeId);
                // Posting a card by value moves on to the payment step rather than finishing. The
                // next steps take no card form, so what was chosen here is kept between requests.
                return (RedirectToRouteResult)c.Index(new GiftcardViewModel
                {
                    GiftCardTypeId = (int)GiftCardType.ByValue, CurrencyID = form.Currencies.Select(x => int.Parse(x.Value)).First(), GiftcardValue = 25,
                    RecipientName = "Budi", RecipientEmail = "budi@example.test", SenderName = "Rina", Message = "Happy birthday",
                    DeliveryTime = DateTime.Today.AddDays(3)
                });
            });
            Assert.Equal("SelectPaymentMethod", next.RouteValues["action"]);

            // Exactly the three payment plugins are offered, compared after sorting by system
            // name. Choosing one moves on to the summary, whose model names the method without its
            // "Payments." prefix.
            var methods = InRequest((s, c) => ((GiftcardViewModel)((ViewResult)c.SelectPaymentMethod()).Model).PaymentMethods);
            Assert.Equal(new[] { "Payments.IxtaVel", "Payments.OmniKassa", "Payments.WelmeMex" }, methods.Select(m => m.PaymentMethodSystemName).OrderBy(n => n));
            Assert.Equal("Summary", ((RedirectToRouteResult)InRequest((s, c) => c.SelectPaymentMethod("Payments.WelmeMex"))).RouteValues["action"]);
            Assert.Equal("WelmeMex", InRequest((s, c) => ((GiftcardViewModel)((ViewResult)c.Summary()).Model).paymentmethod));

            // Sums SumOrders over the lines of the admin monthly sales report, filtered to paid
            // status, that fall in the current UTC month. Read before and after payment, the
            // difference is the new order's total.
            decimal SalesThisMonth() => SalesReportTests.Lines<SalesReportLine>(ShopAdminTests.Post<ReportController>("SalesMonthList", $"PaymentStatusId={(int)PaymentStatus.Paid}"))
                .Where(m => m.SalesDate.Year == DateTime.UtcNow.Year && m.SalesDate.Month == DateTime.UtcNow.Month).Sum(m => m.SumOrders);
            var salesBefore = SalesThisMonth();
            //the order is placed and handed to its payment method, which posts it to the gateway
            var gateway = new StringWriter();
            Assert.Equal("Redirected", ((ContentResult)InRequest((s, c) =>
            {
                var result = c.Summary(new FormCollection());
                // The response is buffered, so without the flush the gateway writer would still be
                // empty when it is read below.
                HttpContext.Current.Response.Flush();
                return result;
            }, gateway)).Content);

            var card = InRequest((scope, c) =>
            {
                // The hidden order_id field of the captured form ties the gateway post to this
                // order.
                var order = scope.Resolve<IOrderService>().SearchOrders(customerId: scope.Resolve<IWorkContext>().CurrentCustomer.Id).First();
                Assert.Contains("<input name=\"order_id\" type=\"hidden\" value=\"" + order.Id + "\">", gateway.ToString());
                // A card worth 25 makes an order totalling 25 whose single item is priced 25
                // before tax. The order waits in Pending payment, and the shopping cart has been
                // emptied.
                Assert.Equal(new[] { 25m, 25m }, new[] { order.OrderTotal, order.OrderItems.Single().PriceExclTax });
                Assert.Equal(PaymentStatus.Pending, order.PaymentStatus);
                Assert.Empty(scope.Resolve<IWorkContext>().CurrentCustomer.ShoppingCartItems);
                // Placing the order creates exactly one card linked to it, and that card is not
                // yet activated.
                var bought = Assert.Single(scope.Resolve<IGiftCardService>().GetGiftCardsByPurchasedWithOrderId(order.Id));
                Assert.Equal(new object[] { 25m, GiftCardType.ByValue, "Budi", false }, new object[] { bought.Amount, bought.GiftCardType, bought.RecipientName, bought.IsGiftCardActivated });
                // The order and the card's code go back as a tuple for the later requests.
                return (order, bought.GiftCardCouponCode);
            });
            //paid, the order (nothing to ship) is complete and counts in the sales of its month
            InRequest((scope, c) => { scope.Resolve<IOrderProcessingService>().MarkOrderAsPaid(scope.Resolve<IOrderService>().GetOrderById(card.order.Id)); return 0; });
            // Marking the order paid raises this month's paid sales by exactly the card's value,
            // 25.
            Assert.Equal(salesBefore + 25, SalesThisMonth());

            //the card shows its balance once it is activated (on its delivery day)
            Assert.Equal("Code does not exist", Balance(card.GiftCardCouponCode));
            // Until the order's cards are set activated, the code reads as nonexistent. Once
            // activated, the balance is the full 25 in dollar format, and an unknown code gets the
            // same message an inactive one did.
            InRequest((scope, c) => { scope.Resolve<IOrderProcessingService>().SetActivatedValueForPurchasedGiftCards(card.order, true); return 0; });
            Assert.Equal("Remaining balance: $25.00", Balance(card.GiftCardCouponCode));
            Assert.Equal("Code does not exist", Balance("no-such-code"));
        }

        [Fact]
        public void E_gift_card_by_quantity_is_kept_to_be_activated_by_its_recipient()
        {
            // A card by quantity goes straight to Completed, with no payment step and no order. It
            // is saved with its quantity, 5, as its Amount.
            var code = InRequest((scope, c) =>
            {
                var done = (RedirectToRouteResult)c.Index(new GiftcardViewModel
                {
                    GiftCardTypeId = (int)GiftCardType.ByQuantity, Quantity = 5, RecipientName = "Sari", RecipientEmail = "sari@example.test",
                    DeliveryTime = DateTime.Today.AddDays(1)
                });
                Assert.Equal("Completed", done.RouteValues["action"]);
                var card = scope.Resolve<IGiftCardService>().GetAllGiftCards(false).First(g => g.RecipientName == "Sari");
                // The delivery time is stored at noon of the chosen day, so a day one day ahead
                // becomes that day at 12:00.
                Assert.Equal(new object[] { 5m, GiftCardType.ByQuantity, DateTime.Today.AddDays(1).AddHours(12) }, new object[] { card.Amount, card.GiftCardType, card.DeliveryTime });
                // The test activates the card itself. A quantity card's balance then reads as a
                // count rather than an amount.
                card.IsGiftCardActivated = true;
                scope.Resolve<IGiftCardService>().UpdateGiftCard(card);
                return card.GiftCardCouponCode;
            });
            Assert.Equal("Remaining qty: 5", Balance(code));
        }

        [Fact]
        public void Pending_order_paid_with_a_card_by_quantity_is_listed_and_paid_through_its_payment_method()
        {
            // The orders inserted below read BillingAddressId.Value, which would throw if the
            // customer had no billing address, so the address is set first.
            GiveBillingAddress();
            var order = InRequest((scope, c) =>
            {
                var customer = scope.Resolve<IWorkContext>().CurrentCustomer;
                // Local helper that inserts a pending order of 12.50 for the current customer with
                // the given payment status and method. It returns the order with its new id.
                Order Insert(PaymentStatus status, string method)
                {
                    var o = new Order
                    {
                        OrderGuid = Guid.NewGuid(), CustomerId = customer.Id, BillingAddressId = customer.BillingAddressId.Value, OrderStatus = OrderStatus.Pending,
                        PaymentStatus = status, PaymentMethodSystemName = method, OrderTotal = 12.5m, CreatedOnUtc = DateTime.UtcNow
                    };
                    scope.Resolve<IRepository<Order>>().Insert(o);
                    return o;
                }
                // A card must be linked to an order item, so a paid order and one item of it are
                // inserted first.
                var purchase = Insert(PaymentStatus.Paid, "Payments.WelmeMex");
                var item = new OrderItem { OrderId = purchase.Id, ProductId = 3, Quantity = 1 };
                scope.Resolve<IRepository<OrderItem>>().Insert(item);
                // A quantity card of 10, already active and notified, with a fixed code so the
                // balance check can name it.
                var card = new GiftCard
                {
                    GiftCardType = GiftCardType.ByQuantity, Amount = 10, PurchasedWithOrderItemId = item.Id, IsGiftCardActivated = true, IsRecipientNotified = true,
                    GiftCardCouponCode = "qty-card", RecipientName = "Dewi", CreatedOnUtc = DateTime.UtcNow
                };
                scope.Resolve<IGiftCardService>().InsertGiftCard(card);
                // A second, pending order uses 2 of the card. The usage is written straight to the
                // history repository, so the balance becomes 10 − 2 = 8.
                var used = Insert(PaymentStatus.Pending, "Payments.WelmeMex");
                scope.Resolve<IRepository<GiftCardUsageHistory>>().Insert(new GiftCardUsageHistory { GiftCardId = card.Id, UsedWithOrderId = used.Id, UsedValue = 2 });
                return used;
            });
            Assert.Equal("Remaining qty: 8", Balance("qty-card"));

            // The pending-by-quantity list shows this order, found by its guid among any others,
            // with the card's recipient, its total formatted as $12.50 and its Pending status.
            var listed = InRequest((s, c) => (System.Collections.Generic.List<PendingPaymentViewModel>)((ViewResult)c.PendingPaymentByQty()).Model);
            var pending = Assert.Single(listed, p => p.OrderGuid == order.OrderGuid);
            Assert.Equal(new object[] { "Dewi", "$12.50", PaymentStatus.Pending }, new object[] { pending.RecipientName, pending.OrderTotal, pending.PaymentStatus });

            //only an order of the quantity cards' payment method goes to the payment page
            Assert.Equal("PendingPaymentByQty", ((RedirectToRouteResult)InRequest((s, c) => c.PayOrderGiftCardByQty(order.OrderGuid))).RouteValues["action"]);
            // The first call, made while the order's method was WelmeMex, sent it back to the
            // list. Here the stored order's method is switched to the quantity cards' method, and
            // the same call must then redirect to Checkout's Pay action.
            InRequest((scope, c) =>
            {
                var o = scope.Resolve<IOrderService>().GetOrderById(order.Id);
                o.PaymentMethodSystemName = "Payments.GiftCardsByQty";
                scope.Resolve<IOrderService>().UpdateOrder(o);
                return 0;
            });
            var pay = (RedirectToRouteResult)InRequest((s, c) => c.PayOrderGiftCardByQty(order.OrderGuid));
            Assert.Equal(new object[] { "Checkout", "Pay" }, new[] { pay.RouteValues["controller"], pay.RouteValues["action"] });

            //the payment page hands the order to its payment method: WelmeMex posts it to its gateway
            InRequest((scope, c) =>
            {
                // Pay takes no order id, so the method is changed on the stored order before the
                // call to make Pay reach the WelmeMex gateway form.
                var o = scope.Resolve<IOrderService>().GetOrderById(order.Id);
                o.PaymentMethodSystemName = "Payments.WelmeMex";
                scope.Resolve<IOrderService>().UpdateOrder(o);
                return 0;
            });
            var gateway = new StringWriter();
            // Opened directly instead of through InRequest because a CheckoutController is needed,
            // not the gift card one. Pay answers an empty result and writes the page to the
            // response, and the flush moves that page into the gateway writer.
            using (var scope = Program.BeginRequest(gateway))
            {
                Assert.IsType<EmptyResult>(Program.Controller<CheckoutController>(scope).Pay());
                HttpContext.Current.Response.Flush();
            }
            Assert.Contains("<input name=\"order_id\" type=\"hidden\" value=\"" + order.Id + "\">", gateway.ToString());
        }
    }
}
