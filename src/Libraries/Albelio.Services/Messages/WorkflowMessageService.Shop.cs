/*
 * Builds the shop notifications. Each public method picks a template name, the recipient's address
 * and name, and a set of placeholder and value pairs, then hands them to SendNotification, which
 * queues the e-mail and returns its id or 0. The two order messages share one token set from
 * OrderTokens, while the gift card, role, birthday discount and back-in-stock messages build their
 * own. Numbers and dates are formatted with the invariant culture, so the text does not change
 * with the server's regional settings.
 */
using System;
using System.Globalization;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Discounts;
using Albelio.Core.Domain.Orders;

namespace Albelio.Services.Messages
{
    public partial class WorkflowMessageService
    {
        /// <summary>
        /// Formats the order's values for the templates: a total of 12.5 becomes "12.50", and the
        /// creation time becomes day, month and four-digit year separated by slashes. A missing
        /// Customer gives a null name, which removes that placeholder from the text.
        /// </summary>
        protected virtual Tuple<string, string>[] OrderTokens(Order order) => new[]
        {
            Tuple.Create("%Order.OrderNumber%", order.Id.ToString()),
            Tuple.Create("%Order.OrderTotal%", order.OrderTotal.ToString("0.00", CultureInfo.InvariantCulture)),
            Tuple.Create("%Order.CreatedOn%", order.CreatedOnUtc.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)),
            Tuple.Create("%Customer.FullName%", order.Customer?.FullName)
        };

        /// <summary>
        /// Reads order.Customer directly for the address, so the order must have its Customer
        /// loaded or a NullReferenceException is thrown.
        /// </summary>
        public virtual int SendPaymentReminder(Order order, int languageId)
        {
            return SendNotification("Order.PaymentReminder", languageId, order.Customer.Email, order.Customer.FullName, OrderTokens(order));
        }

        public virtual int SendOrderCancelledCustomerNotification(Order order, int languageId)
        {
            return SendNotification("OrderCancelled.CustomerNotification", languageId, order.Customer.Email, order.Customer.FullName, OrderTokens(order));
        }

        public virtual int SendGiftCardNotification(GiftCard giftCard, int languageId)
        {
            // The card's recipient, not its buyer, gets the mail. The amount uses "0.##", so 25.00
            // shows as "25" and 12.5 as "12.5".
            return SendNotification("GiftCard.Notification", languageId, giftCard.RecipientEmail, giftCard.RecipientName,
                Tuple.Create("%GiftCard.RecipientName%", giftCard.RecipientName), Tuple.Create("%GiftCard.SenderName%", giftCard.SenderName),
                Tuple.Create("%GiftCard.CouponCode%", giftCard.GiftCardCouponCode), Tuple.Create("%GiftCard.Message%", giftCard.Message),
                Tuple.Create("%GiftCard.Amount%", giftCard.Amount.ToString("0.##", CultureInfo.InvariantCulture)));
        }

        public virtual int SendNewCustomerRole(Customer customer, string roleName, int languageId)
        {
            return SendNotification("Customer.NewCustomerRole", languageId, customer.Email, customer.FullName,
                Tuple.Create("%Customer.FullName%", customer.FullName), Tuple.Create("%CustomerRole.Name%", roleName));
        }

        public virtual int SendBdayTreatNotification(Customer customer, Discount discount, int languageId)
        {
            // The amount shows either a percentage or a fixed sum: 15 with UsePercentage gives
            // "15%", and a fixed 10 gives "10.00". A discount with no end date yields null, which
            // removes the %Discount.EndDate% placeholder.
            return SendNotification("Customer.BdayTreat", languageId, customer.Email, customer.FullName,
                Tuple.Create("%Customer.FullName%", customer.FullName), Tuple.Create("%Discount.CouponCode%", discount.CouponCode),
                Tuple.Create("%Discount.Amount%", discount.UsePercentage
                    ? discount.DiscountPercentage.ToString("0.##", CultureInfo.InvariantCulture) + "%"
                    : discount.DiscountAmount.ToString("0.00", CultureInfo.InvariantCulture)),
                Tuple.Create("%Discount.EndDate%", discount.EndDateUtc?.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)));
        }

        public virtual int SendBackInStockNotification(BackInStockSubscription subscription, int languageId)
        {
            // Needs both the Customer and the Product of the subscription loaded.
            return SendNotification("Customer.BackInStock", languageId, subscription.Customer.Email, subscription.Customer.FullName,
                Tuple.Create("%Customer.FullName%", subscription.Customer.FullName), Tuple.Create("%Product.Name%", subscription.Product.Name));
        }
    }
}
