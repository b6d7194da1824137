using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Discounts;
using Albelio.Core.Domain.Orders;

namespace Albelio.Services.Messages
{
    /// <summary>
    /// The e-mails of the shop's orders and scheduled tasks; each returns the queued e-mail's identifier (0 when the template is
    /// missing or inactive)
    /// </summary>
    public partial interface IWorkflowMessageService
    {
        /// <summary>
        /// Reminds a customer to pay an order
        /// </summary>
        int SendPaymentReminder(Order order, int languageId);

        /// <summary>
        /// Tells a customer that their order was cancelled
        /// </summary>
        int SendOrderCancelledCustomerNotification(Order order, int languageId);

        /// <summary>
        /// Sends a gift card to its recipient
        /// </summary>
        int SendGiftCardNotification(GiftCard giftCard, int languageId);

        /// <summary>
        /// Tells a customer of the customer role they were given
        /// </summary>
        int SendNewCustomerRole(Customer customer, string roleName, int languageId);

        /// <summary>
        /// Sends a customer their birthday discount
        /// </summary>
        int SendBdayTreatNotification(Customer customer, Discount discount, int languageId);

        /// <summary>
        /// Tells a subscribed customer that a product is back in stock
        /// </summary>
        int SendBackInStockNotification(BackInStockSubscription subscription, int languageId);
    }
}
