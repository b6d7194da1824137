/*
 * Holds one row of a pending gift card payment list: the order's identifiers, statuses, total and
 * date, then the card's recipient, sender, message and an error text.
 */
using System;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;

namespace Albelio.Web.Models.Fenmetor.Giftcards
{
    /// <summary>
    /// An order paid with a gift card by quantity, and the card
    /// </summary>
    public class PendingPaymentViewModel
    {
        /// <summary>
        /// Id and OrderId are separate properties; nothing here ties Id to the order.
        /// </summary>
        public int Id { get; set; }
        public int OrderId { get; set; }
        public Guid OrderGuid { get; set; }
        public OrderStatus OrderStatus { get; set; }
        public PaymentStatus PaymentStatus { get; set; }
        /// <summary>
        /// The total is held as text, not as a number, so it cannot be summed or compared as an
        /// amount.
        /// </summary>
        public string OrderTotal { get; set; }
        public DateTime OrderDate { get; set; }
        public string RecipientName { get; set; }
        public string RecipientEmail { get; set; }
        public string SenderName { get; set; }
        public string SenderEmail { get; set; }
        public string Message { get; set; }
        public string ErrorMessage { get; set; }
    }
}
