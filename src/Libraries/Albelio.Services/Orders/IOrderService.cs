using System;
using Albelio.Core;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Core.Domain.Shipping;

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
        /// Searches the orders (0 or null: any), the latest first; of the filters, this program's orders hold the store, customer,
        /// product, billing country and e-mail, payment method, creation time, statuses and order GUID (vendor, affiliate,
        /// warehouse, billing last name and order notes are not kept)
        /// </summary>
        IPagedList<Order> SearchOrders(int storeId = 0, int vendorId = 0, int customerId = 0, int productId = 0, int affiliateId = 0,
            int warehouseId = 0, int billingCountryId = 0, string paymentMethodSystemName = null, DateTime? createdFromUtc = null,
            DateTime? createdToUtc = null, OrderStatus? os = null, PaymentStatus? ps = null, ShippingStatus? ss = null, string billingEmail = null,
            string billingLastName = "", string orderGuid = null, string orderNotes = null, int pageIndex = 0, int pageSize = int.MaxValue);

        void InsertOrder(Order order);

        void UpdateOrder(Order order);
    }
}
