using Albelio.Core.Domain.Orders;
using Albelio.Services.Payments;

namespace Albelio.Services.Orders
{
    /// <summary>
    /// Order processing service interface
    /// </summary>
    public partial interface IOrderProcessingService
    {
        /// <summary>
        /// Gets a value indicating whether order can be marked as paid
        /// </summary>
        bool CanMarkOrderAsPaid(Order order);

        /// <summary>
        /// Marks order as paid
        /// </summary>
        void MarkOrderAsPaid(Order order);

        /// <summary>
        /// Places an order of the customer's cart in the store, paid with the chosen payment method: the order
        /// items, the gift cards of the gift card products (not activated yet), and the cart emptied
        /// </summary>
        PlaceOrderResult PlaceOrder(ProcessPaymentRequest processPaymentRequest);

        /// <summary>
        /// Activates or deactivates the gift cards bought with an order
        /// </summary>
        void SetActivatedValueForPurchasedGiftCards(Order order, bool activate);

        /// <summary>
        /// Cancels an order: its status, its gift cards deactivated, and the customer told when asked
        /// </summary>
        void CancelOrder(Order order, bool notifyCustomer);
    }
}
