using System;
using Albelio.Core.Data;
using Albelio.Core.Domain.Orders;
using Albelio.Services.Events;

namespace Albelio.Services.Orders
{
    /// <summary>
    /// Order service
    /// </summary>
    public partial class OrderService : IOrderService
    {
        private readonly IRepository<Order> _orderRepository;
        private readonly IEventPublisher _eventPublisher;

        public OrderService(IRepository<Order> orderRepository, IEventPublisher eventPublisher)
        {
            this._orderRepository = orderRepository;
            this._eventPublisher = eventPublisher;
        }

        public virtual Order GetOrderById(int orderId)
        {
            if (orderId == 0)
                return null;
            return _orderRepository.GetById(orderId);
        }

        public virtual void UpdateOrder(Order order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            _orderRepository.Update(order);
            _eventPublisher.EntityUpdated(order);
        }
    }
}
