using System;
using Albelio.Core;
using Albelio.Core.Domain.Orders;

namespace Albelio.Services.Orders
{
    /// <summary>
    /// Order service interface
    /// </summary>
    public partial interface IOrderService
    {
        Order GetOrderById(int orderId);

        Order GetOrderByGuid(Guid orderGuid);

        /// <summary>
        /// Searches the orders of a store and a customer (0: any), the latest first
        /// </summary>
        IPagedList<Order> SearchOrders(int storeId = 0, int customerId = 0, int pageIndex = 0, int pageSize = int.MaxValue);

        void InsertOrder(Order order);

        void UpdateOrder(Order order);
    }
}
