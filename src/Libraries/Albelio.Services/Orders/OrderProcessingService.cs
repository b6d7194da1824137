using System;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;

namespace Albelio.Services.Orders
{
    /// <summary>
    /// Order processing service
    /// </summary>
    public partial class OrderProcessingService : IOrderProcessingService
    {
        private readonly IOrderService _orderService;

        public OrderProcessingService(IOrderService orderService)
        {
            this._orderService = orderService;
        }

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

            if (!CanMarkOrderAsPaid(order))
                throw new InvalidOperationException("You can't mark this order as paid");

            order.PaymentStatusId = (int)PaymentStatus.Paid;
            order.PaidDateUtc = DateTime.UtcNow;
            //a pending order is processed once it is paid
            if (order.OrderStatus == OrderStatus.Pending)
                order.OrderStatus = OrderStatus.Processing;
            _orderService.UpdateOrder(order);
        }
    }
}
