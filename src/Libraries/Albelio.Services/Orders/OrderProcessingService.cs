/*
 * Carries orders through their life: placing one from the customer's cart, marking it paid and
 * cancelling it. PlaceOrder validates the cart, billing address and payment method, totals the
 * cart and charges it through the payment service. It then writes the order, its items and one
 * inactive gift card per gift card unit, and empties the cart. Cancelling marks the order
 * cancelled, deactivates the cards bought with it through SetActivatedValueForPurchasedGiftCards
 * and may e-mail the customer. Order rows are written through the order service, so its entity
 * events fire for each change.
 */
using System;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Core.Domain.Shipping;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Services.Customers;
using Albelio.Services.Logging;
using Albelio.Services.Messages;
using Albelio.Services.Payments;

namespace Albelio.Services.Orders
{
    /// <summary>
    /// Order processing service
    /// </summary>
    public partial class OrderProcessingService : IOrderProcessingService
    {
        private readonly IOrderService _orderService;
        private readonly ICustomerService _customerService;
        private readonly IPaymentService _paymentService;
        private readonly PaymentSettings _paymentSettings;
        private readonly IShoppingCartService _shoppingCartService;
        private readonly IGiftCardService _giftCardService;
        private readonly IProductAttributeParser _productAttributeParser;
        private readonly IRepository<OrderItem> _orderItemRepository;
        private readonly ILogger _logger;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly LocalizationSettings _localizationSettings;

        public OrderProcessingService(IOrderService orderService, ICustomerService customerService, IPaymentService paymentService,
            PaymentSettings paymentSettings, IShoppingCartService shoppingCartService, IGiftCardService giftCardService,
            IProductAttributeParser productAttributeParser, IRepository<OrderItem> orderItemRepository, ILogger logger,
            IWorkflowMessageService workflowMessageService, LocalizationSettings localizationSettings)
        {
            this._orderService = orderService;
            this._customerService = customerService;
            this._paymentService = paymentService;
            this._paymentSettings = paymentSettings;
            this._shoppingCartService = shoppingCartService;
            this._giftCardService = giftCardService;
            this._productAttributeParser = productAttributeParser;
            this._orderItemRepository = orderItemRepository;
            this._logger = logger;
            this._workflowMessageService = workflowMessageService;
            this._localizationSettings = localizationSettings;
        }

        /// <summary>
        /// An order can be paid only when it is not cancelled and its payment is Authorized or
        /// Pending. An order already Paid, or in any other payment status, returns false, so it
        /// cannot be marked paid twice.
        /// </summary>
        public virtual bool CanMarkOrderAsPaid(Order order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (order.OrderStatus == OrderStatus.Cancelled)
                return false;

            return order.PaymentStatus == PaymentStatus.Authorized || order.PaymentStatus == PaymentStatus.Pending;
        }

        public virtual void MarkOrderAsPaid(Order order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // Uses the same check as CanMarkOrderAsPaid, so callers that skip that check get an
            // exception instead of a silent change.
            if (!CanMarkOrderAsPaid(order))
                throw new InvalidOperationException("You can't mark this order as paid");

            order.PaymentStatusId = (int)PaymentStatus.Paid;
            order.PaidDateUtc = DateTime.UtcNow;
            //a pending order is processed once it is paid, and complete when it has nothing to ship
            if (order.OrderStatus == OrderStatus.Pending)
                order.OrderStatus = order.ShippingStatusId == (int)ShippingStatus.ShippingNotRequired ? OrderStatus.Complete : OrderStatus.Processing;
            // Saved through the order service, which also publishes the update event.
            _orderService.UpdateOrder(order);
        }

        public virtual PlaceOrderResult PlaceOrder(ProcessPaymentRequest processPaymentRequest)
        {
            // A null request throws before the try block; every later failure is caught below and
            // returned as an error in the result.
            if (processPaymentRequest == null)
                throw new ArgumentNullException(nameof(processPaymentRequest));

            var result = new PlaceOrderResult();
            try
            {
                // The GUID is set on the request itself, so the payment service and the new order
                // see the same value.
                if (processPaymentRequest.OrderGuid == Guid.Empty)
                    processPaymentRequest.OrderGuid = Guid.NewGuid();

                var customer = _customerService.GetCustomerById(processPaymentRequest.CustomerId);
                if (customer == null)
                    throw new ArgumentException("Customer is not set");
                // Only items of the ShoppingCart type count, narrowed by LimitPerStore to the
                // request's store.
                var cart = customer.ShoppingCartItems
                    .Where(sci => sci.ShoppingCartType == ShoppingCartType.ShoppingCart)
                    .LimitPerStore(processPaymentRequest.StoreId)
                    .ToList();
                // These checks throw inside the try block, so they reach the caller as messages in
                // the result rather than as exceptions.
                if (!cart.Any())
                    throw new AlbelioException("Cart is empty");
                if (customer.BillingAddress == null)
                    throw new AlbelioException("Billing address is not provided");

                var paymentMethod = _paymentService.LoadPaymentMethodBySystemName(processPaymentRequest.PaymentMethodSystemName);
                if (paymentMethod == null)
                    throw new AlbelioException("Payment method couldn't be loaded");
                if (!paymentMethod.IsPaymentMethodActive(_paymentSettings))
                    throw new AlbelioException("Payment method is not active");

                //the total: each item at its product's price
                processPaymentRequest.OrderTotal = cart.Sum(sci => sci.Product.Price * sci.Quantity);
                // The request carries the total just computed; for example, two items at 19.90 and
                // one at 5.00 give 44.80. Payment errors are copied into the result.
                var processPaymentResult = _paymentService.ProcessPayment(processPaymentRequest);
                foreach (var error in processPaymentResult.Errors)
                    result.AddError(error);
                // When the payment reported errors, the method returns here before any order, item
                // or gift card is written, and the cart is left as it was.
                if (!result.Success)
                    return result;

                // The order starts Pending with the payment status the payment service returned,
                // and its subtotal and total are the same cart sum. For a cart of gift cards only,
                // shipping is not required, so MarkOrderAsPaid later moves the order straight to
                // Complete.
                var order = new Order
                {
                    OrderGuid = processPaymentRequest.OrderGuid,
                    StoreId = processPaymentRequest.StoreId,
                    CustomerId = customer.Id,
                    BillingAddressId = customer.BillingAddress.Id,
                    OrderStatus = OrderStatus.Pending,
                    PaymentStatus = processPaymentResult.NewPaymentStatus,
                    //e-gift cards are sent by e-mail
                    ShippingStatusId = (int)(cart.All(sci => sci.Product.IsGiftCard) ? ShippingStatus.ShippingNotRequired : ShippingStatus.NotYetShipped),
                    PaymentMethodSystemName = processPaymentRequest.PaymentMethodSystemName,
                    OrderSubtotalInclTax = processPaymentRequest.OrderTotal,
                    OrderTotal = processPaymentRequest.OrderTotal,
                    CreatedOnUtc = DateTime.UtcNow
                };
                // Inserted first because each item below needs order.Id.
                _orderService.InsertOrder(order);

                foreach (var sci in cart)
                {
                    // Both prices are the unit price times the quantity; for example, 3 at 10.00
                    // gives 30.00 in each.
                    var orderItem = new OrderItem
                    {
                        OrderItemGuid = Guid.NewGuid(),
                        OrderId = order.Id,
                        ProductId = sci.ProductId,
                        Quantity = sci.Quantity,
                        UnitPriceInclTax = sci.Product.Price,
                        PriceInclTax = sci.Product.Price * sci.Quantity,
                        PriceExclTax = sci.Product.Price * sci.Quantity,
                        AttributesXml = sci.AttributesXml
                    };
                    // The item is inserted before its gift cards, which store orderItem.Id.
                    _orderItemRepository.Insert(orderItem);

                    //the gift cards of a gift card product, activated later
                    if (sci.Product.IsGiftCard)
                    {
                        _productAttributeParser.GetGiftCardAttribute(sci.AttributesXml, out var recipientName, out var recipientEmail,
                            out var senderName, out var senderEmail, out var message, out var quantity, out var deliveryTime);
                        // One card per unit: a quantity of 3 makes three cards, each worth the
                        // unit price and each with its own code. All stay inactive until
                        // SetActivatedValueForPurchasedGiftCards turns them on.
                        for (var i = 0; i < sci.Quantity; i++)
                        {
                            // A delivery time that is empty, or that DateTime.TryParse cannot read
                            // under the current culture, becomes the current UTC time.
                            _giftCardService.InsertGiftCard(new GiftCard
                            {
                                GiftCardType = sci.Product.GiftCardType,
                                PurchasedWithOrderItemId = orderItem.Id,
                                Amount = orderItem.UnitPriceInclTax,
                                IsGiftCardActivated = false,
                                GiftCardCouponCode = _giftCardService.GenerateGiftCardCode(),
                                RecipientName = recipientName,
                                RecipientEmail = recipientEmail,
                                SenderName = senderName,
                                SenderEmail = senderEmail,
                                Message = message,
                                IsRecipientNotified = false,
                                CreatedOnUtc = DateTime.UtcNow,
                                DeliveryTime = DateTime.TryParse(deliveryTime, out var delivery) ? delivery : DateTime.UtcNow
                            });
                        }
                    }
                }

                //the cart is emptied
                foreach (var sci in cart)
                    _shoppingCartService.DeleteShoppingCartItem(sci, false);

                // The order is read back through the order service so the caller gets the stored
                // row.
                result.PlacedOrder = _orderService.GetOrderById(order.Id);
            }
            catch (Exception exc)
            {
                // Any exception from the steps above, including the validation ones, is logged and
                // its message returned as an error; nothing is rethrown.
                _logger.Error(exc.Message, exc);
                result.AddError(exc.Message);
            }
            return result;
        }

        /// <summary>
        /// Sets the flag on every card bought with the order's items and updates the cards one at a
        /// time, each update publishing its own event. An order with no such cards changes nothing.
        /// </summary>
        public virtual void SetActivatedValueForPurchasedGiftCards(Order order, bool activate)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            foreach (var gc in _giftCardService.GetGiftCardsByPurchasedWithOrderId(order.Id))
            {
                gc.IsGiftCardActivated = activate;
                _giftCardService.UpdateGiftCard(gc);
            }
        }

        public virtual void CancelOrder(Order order, bool notifyCustomer)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // No current status is checked, so an order in any state can be cancelled. The order
            // is saved before its cards are deactivated.
            order.OrderStatus = OrderStatus.Cancelled;
            _orderService.UpdateOrder(order);
            SetActivatedValueForPurchasedGiftCards(order, false);

            // The mail goes out in the customer's language stored for the order's store, or in the
            // default admin language when none is stored. order.Customer must be loaded when
            // notifyCustomer is true.
            if (notifyCustomer)
                _workflowMessageService.SendOrderCancelledCustomerNotification(order,
                    order.Customer.GetAttribute<int?>(SystemCustomerAttributeNames.LanguageId, order.StoreId) ?? _localizationSettings.DefaultAdminLanguageId);
        }
    }
}
