/*
 * Reads, searches and writes orders through the order repository, publishing an entity event after
 * each insert and update. SearchOrders starts from all orders not flagged Deleted, adds one
 * condition for each filter that was given, and pages the result newest first.
 */
using System;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Core.Domain.Shipping;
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
            // Id 0 returns null without touching the repository.
            if (orderId == 0)
                return null;
            return _orderRepository.GetById(orderId);
        }

        public virtual Order GetOrderByGuid(Guid orderGuid)
        {
            // An empty GUID returns null without a query.
            if (orderGuid == Guid.Empty)
                return null;
            return _orderRepository.Table.FirstOrDefault(o => o.OrderGuid == orderGuid);
        }

        public virtual IPagedList<Order> SearchOrders(int storeId = 0, int vendorId = 0, int customerId = 0, int productId = 0, int affiliateId = 0,
            int warehouseId = 0, int billingCountryId = 0, string paymentMethodSystemName = null, DateTime? createdFromUtc = null,
            DateTime? createdToUtc = null, OrderStatus? os = null, PaymentStatus? ps = null, ShippingStatus? ss = null, string billingEmail = null,
            string billingLastName = "", string orderGuid = null, string orderNotes = null, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            // Filters that are 0, null or empty add no condition, and parameters not tested below
            // never change the result.
            var query = _orderRepository.Table.Where(o => !o.Deleted);
            if (storeId > 0)
                query = query.Where(o => o.StoreId == storeId);
            if (customerId > 0)
                query = query.Where(o => o.CustomerId == customerId);
            // An order matches when any of its items is for the product.
            if (productId > 0)
                query = query.Where(o => o.OrderItems.Any(item => item.ProductId == productId));
            // Orders without a billing address drop out under this filter, as they do under the
            // e-mail filter below.
            if (billingCountryId > 0)
                query = query.Where(o => o.BillingAddress != null && o.BillingAddress.CountryId == billingCountryId);
            if (!string.IsNullOrEmpty(paymentMethodSystemName))
                query = query.Where(o => o.PaymentMethodSystemName == paymentMethodSystemName);
            if (createdFromUtc.HasValue)
                query = query.Where(o => createdFromUtc.Value <= o.CreatedOnUtc);
            if (createdToUtc.HasValue)
                query = query.Where(o => createdToUtc.Value >= o.CreatedOnUtc);
            if (os.HasValue)
                query = query.Where(o => o.OrderStatusId == (int)os.Value);
            if (ps.HasValue)
                query = query.Where(o => o.PaymentStatusId == (int)ps.Value);
            if (ss.HasValue)
                query = query.Where(o => o.ShippingStatusId == (int)ss.Value);
            // This is a substring match, so part of an address is enough to find the order.
            if (!string.IsNullOrEmpty(billingEmail))
                query = query.Where(o => o.BillingAddress != null && o.BillingAddress.Email.Contains(billingEmail));
            // The GUID is compared as text, so a fragment such as its first eight hex digits finds
            // the order.
            if (!string.IsNullOrEmpty(orderGuid))
                query = query.Where(o => o.OrderGuid.ToString().Contains(orderGuid));
            // Sorted newest first; the paging itself is done by PagedList.
            return new PagedList<Order>(query.OrderByDescending(o => o.CreatedOnUtc), pageIndex, pageSize);
        }

        public virtual void InsertOrder(Order order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            _orderRepository.Insert(order);
            // The event follows the repository call, so subscribers see the stored order.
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
