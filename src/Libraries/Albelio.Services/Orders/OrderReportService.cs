/*
 * Builds the bestsellers report. Order items are joined to their orders and products, filtered,
 * grouped by product with summed amount and quantity, then sorted and paged. Deleted orders and
 * products are always left out, and unpublished products are left out unless showHidden is set.
 */
using System;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Core.Domain.Shipping;

namespace Albelio.Services.Orders
{
    /// <summary>
    /// Order report service
    /// </summary>
    public partial class OrderReportService : IOrderReportService
    {
        private readonly IRepository<Order> _orderRepository;
        private readonly IRepository<OrderItem> _orderItemRepository;
        private readonly IRepository<Product> _productRepository;
        private readonly IRepository<ProductCategory> _productCategoryRepository;

        public OrderReportService(IRepository<Order> orderRepository, IRepository<OrderItem> orderItemRepository,
            IRepository<Product> productRepository, IRepository<ProductCategory> productCategoryRepository)
        {
            this._orderRepository = orderRepository;
            this._orderItemRepository = orderItemRepository;
            this._productRepository = productRepository;
            this._productCategoryRepository = productCategoryRepository;
        }

        public virtual IPagedList<BestsellersReportLine> BestSellersReport(int categoryId = 0, int manufacturerId = 0, int storeId = 0, int vendorId = 0,
            DateTime? createdFromUtc = null, DateTime? createdToUtc = null, OrderStatus? os = null, PaymentStatus? ps = null,
            ShippingStatus? ss = null, int billingCountryId = 0, int orderBy = 1, int pageIndex = 0, int pageSize = int.MaxValue,
            bool showHidden = false)
        {
            // The optional statuses become nullable ints so the query can compare them with the
            // stored status ids, with null meaning no filter.
            int? orderStatusId = os.HasValue ? (int)os.Value : (int?)null;
            int? paymentStatusId = ps.HasValue ? (int)ps.Value : (int?)null;
            int? shippingStatusId = ss.HasValue ? (int)ss.Value : (int?)null;

            // Each filter is skipped when its value is 0 or null. The creation range includes both
            // ends, and the category filter keeps a product that has any mapping to that category.
            var items = from orderItem in _orderItemRepository.Table
                        join o in _orderRepository.Table on orderItem.OrderId equals o.Id
                        join p in _productRepository.Table on orderItem.ProductId equals p.Id
                        where !o.Deleted && !p.Deleted && (showHidden || p.Published)
                              && (storeId == 0 || o.StoreId == storeId)
                              && (vendorId == 0 || p.VendorId == vendorId)
                              && (!createdFromUtc.HasValue || createdFromUtc.Value <= o.CreatedOnUtc)
                              && (!createdToUtc.HasValue || createdToUtc.Value >= o.CreatedOnUtc)
                              && (!orderStatusId.HasValue || orderStatusId == o.OrderStatusId)
                              && (!paymentStatusId.HasValue || paymentStatusId == o.PaymentStatusId)
                              && (!shippingStatusId.HasValue || shippingStatusId == o.ShippingStatusId)
                              && (billingCountryId == 0 || o.BillingAddress.CountryId == billingCountryId)
                              && (categoryId == 0 || _productCategoryRepository.Table.Any(pc => pc.ProductId == p.Id && pc.CategoryId == categoryId))
                        select orderItem;

            // Sums per product. For example, two items of one product with quantities 2 and 3 and
            // PriceExclTax 20.00 and 30.00 give a TotalQuantity of 5 and a TotalAmount of 50.00.
            var lines = from orderItem in items
                        group orderItem by orderItem.ProductId into g
                        select new BestsellersReportLine
                        {
                            ProductId = g.Key,
                            TotalAmount = g.Sum(x => x.PriceExclTax),
                            TotalQuantity = g.Sum(x => x.Quantity)
                        };
            // An orderBy of 2 sorts by amount; every other value sorts by quantity. Both sort
            // highest first.
            lines = orderBy == 2
                ? lines.OrderByDescending(x => x.TotalAmount)
                : lines.OrderByDescending(x => x.TotalQuantity);

            // The whole query is handed to PagedList, which applies pageIndex and pageSize.
            return new PagedList<BestsellersReportLine>(lines, pageIndex, pageSize);
        }
    }
}
