using System;
using System.Linq;
using Albelio.Core;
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

        public virtual Order GetOrderByGuid(Guid orderGuid)
        {
            if (orderGuid == Guid.Empty)
                return null;
            return _orderRepository.Table.FirstOrDefault(o => o.OrderGuid == orderGuid);
        }

        public virtual IPagedList<Order> SearchOrders(int storeId = 0, int customerId = 0, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            var query = _orderRepository.Table.Where(o => !o.Deleted);
            if (storeId > 0)
                query = query.Where(o => o.StoreId == storeId);
            if (customerId > 0)
                query = query.Where(o => o.CustomerId == customerId);
            return new PagedList<Order>(query.OrderByDescending(o => o.CreatedOnUtc), pageIndex, pageSize);
        }

        public virtual void InsertOrder(Order order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            _orderRepository.Insert(order);
            _eventPublisher.EntityInserted(order);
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
