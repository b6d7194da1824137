/*
 * Builds sales reports over stored orders and their items. There are four of them: one total line
 * for a single payment method, item totals per product size, and sales lines per day and per
 * month. Each report turns the optional status enums into integer ids and narrows the order or
 * order-item query with the store, status and date filters the caller gives, leaving out deleted
 * orders. Grouping the database can do runs inside the query, while grouping that needs C# code
 * runs after the rows are loaded. The per-day and per-month reports run two queries and merge
 * their results by matching dates.
 */
using Albelio.Core.Data;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Fenmetor;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Core.Domain.Shipping;
using Albelio.Services.Helpers;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Albelio.Services.Fenmetor.Reports
{
    public class SalesReportServices : ISalesReportServices
    {
        #region Fields

        private readonly IRepository<Order> _orderRepository;
        private readonly IRepository<OrderItem> _orderItemRepository;
        private readonly IRepository<Product> _productRepository;
        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly IRepository<ProductAttributeCombination> _productAttributeCombinationRepository;

        #endregion

        public SalesReportServices(IRepository<Order> orderRepository, IRepository<OrderItem> orderItemRepository,
            IRepository<Product> productRepository, IDateTimeHelper dateTimeHelper,
            IRepository<ProductAttributeCombination> productAttributeCombinationRepository)
        {
            _orderRepository = orderRepository;
            _orderItemRepository = orderItemRepository;
            _productRepository = productRepository;
            _dateTimeHelper = dateTimeHelper;
            _productAttributeCombinationRepository = productAttributeCombinationRepository;
        }

         /// <summary>
         /// Sums the non-deleted, non-cancelled orders whose payment method system name equals pm,
         /// and labels the result with pmLabel. Status filters apply only when given, and a storeId
         /// of 0 or less covers all stores.
         /// </summary>
         public virtual PaymentDistributionReportLine PaymentDistributionReport(int  storeId, string pm, string pmLabel,

          DateTime? startDate, DateTime? endDate,
           OrderStatus? os, PaymentStatus? ps, ShippingStatus? ss)

        {
               
                // The enums are cast to int because orders are filtered on their integer status
                // columns; a null enum leaves the id null, and that filter is then skipped.
                int? orderStatusId = null;
                if (os.HasValue)
                   orderStatusId = (int)os.Value;

            int? paymentStatusId = null;
                if (ps.HasValue)
                    paymentStatusId = (int)ps.Value;

                int? shippingStatusId = null;
                if (ss.HasValue)
                    shippingStatusId = (int)ss.Value;

            



                var query = _orderRepository.Table;
                query = query.Where(o => !o.Deleted);

            // Cancelled orders are left out even when os is set, so passing OrderStatus.Cancelled
            // matches nothing and yields the zero line.
            int cancelledOrderStatusId = (int)OrderStatus.Cancelled;
            query = query.Where(o => o.OrderStatusId != cancelledOrderStatusId);

            

            // pm must equal PaymentMethodSystemName exactly; pmLabel plays no part in filtering
            // and only names the result.
            query = query.Where(o => o.PaymentMethodSystemName == pm);
            if (storeId > 0)
               query = query.Where(o => o.StoreId == storeId);

               if (orderStatusId.HasValue)
                   query = query.Where(o => o.OrderStatusId == orderStatusId.Value);
               if (paymentStatusId.HasValue)
                   query = query.Where(o => o.PaymentStatusId == paymentStatusId.Value);
               if (shippingStatusId.HasValue)
                   query = query.Where(o => o.ShippingStatusId == shippingStatusId.Value);
              
                // Here the date range tests PaidDateUtc rather than CreatedOnUtc, and both bounds
                // are inclusive.
                if (startDate.HasValue)
                    query = query.Where(o => o.PaidDateUtc >= startDate);
                if (endDate.HasValue)
                    query = query.Where(o => o.PaidDateUtc <= endDate);

            


            // Grouping on the constant 1 puts every matching order into one group, so the database
            // returns the count and the sum in a single row. For example, orders of 10, 20 and 30
            // give CountOrders 3 and SumOrders 60. With no matching orders there is no group, and
            // FirstOrDefault returns null.
            var sales_line = query.GroupBy(oq => 1).Select(result => new { OrderCount = result.Count(), OrderTotalSum =    result.Sum(o=>o.OrderTotal)}).Select(r => new PaymentDistributionReportLine()
               {
                   PaymentMethod = pmLabel,
                   CountOrders = r.OrderCount,
                   SumOrders = r.OrderTotalSum
               }).FirstOrDefault();

               //some validation
            
                   if (sales_line == null)
                   {
                       // Covers the empty case so callers always receive a line carrying the
                       // label, with zero orders and a zero sum.
                       sales_line = new PaymentDistributionReportLine()
                       {
                           PaymentMethod = pmLabel,

                           CountOrders = 0,
                           SumOrders = 0

                       };
                   }

                   return sales_line;
               


           

        


        }

        /// <summary>
        /// Get the items sold per size: the size of an order item is the "Size:" part of its attribute description
        /// </summary>
        public virtual IList<SizeDistributionReportLine> SizeDistributionReport(int storeId, DateTime? startDate, DateTime? endDate,
            OrderStatus? os, PaymentStatus? ps, ShippingStatus? ss)
        {
            // Casting a nullable enum to int? keeps null as null, which gives the same result as
            // the explicit HasValue checks in the other methods.
            var orderStatusId = (int?)os;
            var paymentStatusId = (int?)ps;
            var shippingStatusId = (int?)ss;

            // Joins each item to its order and applies every filter in one where clause. Each
            // optional condition is written as "not set or matches", so an unset filter always
            // passes. Dates test the order's CreatedOnUtc, and cancelled orders stay in unless a
            // status filter rules them out.
            var query = from orderItem in _orderItemRepository.Table
                        join o in _orderRepository.Table on orderItem.OrderId equals o.Id
                        where
                            (storeId == 0 || storeId == o.StoreId) &&
                            (!startDate.HasValue || o.CreatedOnUtc >= startDate.Value) &&
                            (!endDate.HasValue || o.CreatedOnUtc <= endDate.Value) &&
                            (!orderStatusId.HasValue || orderStatusId == o.OrderStatusId) &&
                            (!paymentStatusId.HasValue || paymentStatusId == o.PaymentStatusId) &&
                            (!shippingStatusId.HasValue || shippingStatusId == o.ShippingStatusId) &&
                            (!o.Deleted)
                        select orderItem;

            // Rows are loaded with ToList first because GetSize is plain C# that the Entity
            // Framework query cannot turn into SQL. Grouping, sums and sorting then run in memory.
            // Items with no size in their description fall into the group keyed "". Keys compare
            // case-sensitively, so "M" and "m" make separate lines. Lines are sorted by total
            // quantity, largest first.
            return query.ToList()
                .GroupBy(orderItem => GetSize(orderItem.AttributeDescription))
                .Select(result => new SizeDistributionReportLine
                {
                    Size = result.Key,
                    TotalAmount = result.Sum(orderItem => orderItem.PriceInclTax),
                    TotalQuantity = result.Sum(orderItem => orderItem.Quantity)
                })
                .OrderByDescending(line => line.TotalQuantity)
                .ToList();
        }

        /// <summary>
        /// The size of an attribute description ("Color: Red<br />Size: M" gives "M"; "" without a size)
        /// </summary>
        protected virtual string GetSize(string attributeDescription)
        {
            // A null, empty or whitespace-only description has no size.
            if (string.IsNullOrWhiteSpace(attributeDescription))
                return "";
            // Attributes are separated by "<br />", and replacing that with '|' lets Split cut
            // them apart. For "Color: Red<br />Size: M" the pieces are "Color: Red" and "Size: M".
            // The second is the first piece that starts with "Size:", in any letter case, once
            // trimmed.
            var size = attributeDescription.Replace("<br />", "|").Split('|')
                .FirstOrDefault(attribute => attribute.Trim().StartsWith("Size:", StringComparison.OrdinalIgnoreCase));
            // Trimming, dropping the five characters of "Size:" and trimming again turns "Size: M"
            // into "M". If no piece matches, the result is "".
            return size == null ? "" : size.Trim().Substring("Size:".Length).Trim();
        }

        /// <summary>
        /// Returns one line per calendar day of CreatedOnUtc that has matching orders. Each line
        /// carries the order count, the money sums and the number of items sold that day. Store and
        /// vendor filters apply only when greater than 0.
        /// </summary>
        public virtual IList<SalesReportLine> GetSalesPerDayReport(int storeId, int vendorId, OrderStatus? os, PaymentStatus? ps, ShippingStatus? ss, DateTime? startTimeUtc, DateTime? endTimeUtc)
        {

           

          

            int? orderStatusId = null;
            if (os.HasValue)
                orderStatusId = (int)os.Value;

            int? paymentStatusId = null;
            if (ps.HasValue)
                paymentStatusId = (int)ps.Value;

            int? shippingStatusId = null;
            if (ss.HasValue)
                shippingStatusId = (int)ss.Value;

            var query1 = _orderRepository.Table;
            query1 = query1.Where(o => !o.Deleted);
            if (storeId > 0)
                query1 = query1.Where(o => o.StoreId == storeId);
            // An order passes the vendor filter when at least one of its items is a product of
            // that vendor. The whole order, including other vendors' items, then counts in every
            // sum.
            if (vendorId > 0)
            {
                query1 = query1.Where(o =>
                    o.OrderItems.Any(orderItem => orderItem.Product.VendorId == vendorId)
                );
            }
            if (orderStatusId.HasValue)
                query1 = query1.Where(o => o.OrderStatusId == orderStatusId.Value);
            if (paymentStatusId.HasValue)
                query1 = query1.Where(o => o.PaymentStatusId == paymentStatusId.Value);
            if (shippingStatusId.HasValue)
                query1 = query1.Where(o => o.ShippingStatusId == shippingStatusId.Value);
            if (startTimeUtc.HasValue)
                query1 = query1.Where(o => o.CreatedOnUtc >= startTimeUtc.Value);
            if (endTimeUtc.HasValue)
                query1 = query1.Where(o => o.CreatedOnUtc <= endTimeUtc.Value);


            // A separate item-level query for quantities, where the vendor filter keeps only that
            // vendor's items. With vendorId 5, an order holding a vendor-5 item of quantity 2 and
            // another item of quantity 3 counts once in query1 but adds only 2 to
            // ProductItemsSold.
            var quantity_per_day = from orderItem in _orderItemRepository.Table
                               join o in _orderRepository.Table on orderItem.OrderId equals o.Id
                               where
                                   (storeId <= 0 || o.StoreId == storeId) &&
                                   (vendorId <= 0 || orderItem.Product.VendorId == vendorId) &&
                                   (!startTimeUtc.HasValue || o.CreatedOnUtc >= startTimeUtc.Value) &&
                                   (!endTimeUtc.HasValue || o.CreatedOnUtc <= endTimeUtc) &&
                                   (!orderStatusId.HasValue || orderStatusId == o.OrderStatusId) &&
                                   (!paymentStatusId.HasValue || paymentStatusId == o.PaymentStatusId) &&
                                   (!shippingStatusId.HasValue || shippingStatusId == o.ShippingStatusId) &&
                                   (!o.Deleted)
                               select orderItem;

            // Loaded with ToList, then grouped in memory by the order's year, month and day.
            // Anonymous-type keys compare by value, so all items of one day share a group and
            // their quantities are summed.
            var quantity_per_day_result = quantity_per_day.ToList().GroupBy(ra => new {ra.Order.CreatedOnUtc.Year,  ra.Order.CreatedOnUtc.Month, ra.Order.CreatedOnUtc.Day }).Select(result => new {date = result.Key ,quantity = result.Sum(o => o.Quantity) }).ToList();


            // This grouping stays in the query, so the database computes each day's count and
            // sums. The order total is the subtotal incl. tax minus the subtotal discount incl.
            // tax: a subtotal of 100 with a discount of 15 adds 85.
            var query = query1.GroupBy(ra => new { ra.CreatedOnUtc.Year, ra.CreatedOnUtc.Month, ra.CreatedOnUtc.Day }).Select(result => new
            {
                result.Key,
                OrderCount = result.Count(),
                OrderShippingExclTaxSum = result.Sum(o => o.OrderShippingExclTax),
                OrderTaxSum = result.Sum(o => o.OrderTax),
                OrderTotalSum = result.Sum(o => o.OrderSubtotalInclTax - o.OrderSubTotalDiscountInclTax),
                ReturnReq = result.Sum(o => o.RefundedAmount),
                OrderDiscountInclTax = result.Sum(o => o.OrderSubTotalDiscountInclTax)
            });

            // DbFunctions.CreateDateTime builds midnight of the grouped day inside SQL, where a
            // DateTime constructor cannot be translated. It returns a nullable value, hence
            // .Value. PaymentStatus holds the filter's enum name, or "" when no payment status was
            // given.
            var list = query.Select(ra => new SalesReportLine()
                    {
                        SalesDate = DbFunctions.CreateDateTime(ra.Key.Year,ra.Key.Month, ra.Key.Day, 0, 0, 0).Value,
                        CountOrders = ra.OrderCount,
                        SumShippingExclTax = ra.OrderShippingExclTaxSum,
                        SumTax = ra.OrderTaxSum,
                        SumOrders = ra.OrderTotalSum,
                        PaymentStatus = ps.HasValue ? ps.Value.ToString() : "",
                        SumDiscountInclTax = ra.OrderDiscountInclTax
                    }).ToList();

            // Merges the two results: each day line takes the quantity of the item group with the
            // same date. Both sides are midnight of that day, so CompareTo returns 0 on a match.
            // Each day has at most one item group, so the inner loop stops at the first hit. A day
            // with orders but no matching items leaves ProductItemsSold unset.
            foreach (var entity_line in list)
            {
                foreach (var qty in quantity_per_day_result)
                {
                    DateTime date = new DateTime(qty.date.Year,qty.date.Month,qty.date.Day);
                    if (entity_line.SalesDate.CompareTo(date) == 0)
                    {
                        entity_line.ProductItemsSold = qty.quantity;
                        break;
                    }
                }

            }

            // Lines keep the order in which the database grouping returned them, since no sort is
            // applied.
            return list;



        }

        /// <summary>
        /// Works like the per-day report but per calendar month of CreatedOnUtc. Each line also
        /// records the order status filter's name in OrderStatus, or "" when none was given.
        /// </summary>
        public virtual IList<SalesReportLine> GetSalesPerMonthReport(int storeId, int vendorId, OrderStatus? os, PaymentStatus? ps, ShippingStatus? ss, DateTime? startTimeUtc, DateTime? endTimeUtc)
        {

           

           
            #region fields

            int? orderStatusId = null;
            if (os.HasValue)
                orderStatusId = (int)os.Value;

            int? paymentStatusId = null;
            if (ps.HasValue)
                paymentStatusId = (int)ps.Value;

            int? shippingStatusId = null;
            if (ss.HasValue)
                shippingStatusId = (int)ss.Value;

            

            #endregion

            var query1 = _orderRepository.Table;
            query1 = query1.Where(o => !o.Deleted);
            if (storeId > 0)
                query1 = query1.Where(o => o.StoreId == storeId);
            // As in the daily report, an order passes if any of its items is the vendor's product,
            // and its full amounts are summed.
            if (vendorId > 0)
            {
                query1 = query1.Where(o =>
                    o.OrderItems.Any(orderItem => orderItem.Product.VendorId == vendorId)
                );
            }
            if (orderStatusId.HasValue)
                query1 = query1.Where(o => o.OrderStatusId == orderStatusId.Value);
            if (paymentStatusId.HasValue)
                query1 = query1.Where(o => o.PaymentStatusId == paymentStatusId.Value);
            if (shippingStatusId.HasValue)
                query1 = query1.Where(o => o.ShippingStatusId == shippingStatusId.Value);
            if (startTimeUtc.HasValue)
                query1 = query1.Where(o => o.CreatedOnUtc >= startTimeUtc.Value);
            if (endTimeUtc.HasValue)
                query1 = query1.Where(o => o.CreatedOnUtc <= endTimeUtc.Value);


            // The item-level quantity query, with the same filters as the daily one. Here too the
            // vendor filter counts only that vendor's items.
            var quantity_per_month = from orderItem in _orderItemRepository.Table
                                   join o in _orderRepository.Table on orderItem.OrderId equals o.Id
                                   where
                                       (storeId <= 0 || o.StoreId == storeId) &&
                                       (vendorId <= 0 || orderItem.Product.VendorId == vendorId) &&
                                       (!startTimeUtc.HasValue || o.CreatedOnUtc >= startTimeUtc.Value) &&
                                       (!endTimeUtc.HasValue || o.CreatedOnUtc <= endTimeUtc) &&
                                       (!orderStatusId.HasValue || orderStatusId == o.OrderStatusId) &&
                                       (!paymentStatusId.HasValue || paymentStatusId == o.PaymentStatusId) &&
                                       (!shippingStatusId.HasValue || shippingStatusId == o.ShippingStatusId) &&
                                       (!o.Deleted)
                                   select orderItem;

            // Groups the loaded items by the order's year and month only, so all days of a month
            // share one quantity total.
            var quantity_per_month_result = quantity_per_month.ToList().GroupBy(ra => new { ra.Order.CreatedOnUtc.Year, ra.Order.CreatedOnUtc.Month }).Select(result => new { date = result.Key, quantity = result.Sum(o => o.Quantity) }).ToList();

            var query = query1.GroupBy(ra => new { ra.CreatedOnUtc.Year,ra.CreatedOnUtc.Month }).Select(result => new
            {
                result.Key,
                OrderCount = result.Count(),
                OrderShippingExclTaxSum = result.Sum(o => o.OrderShippingExclTax),
                OrderTaxSum = result.Sum(o => o.OrderTax),
                OrderTotalSum = result.Sum(o => o.OrderSubtotalInclTax - o.OrderSubTotalDiscountInclTax),
                ReturnReq = result.Sum(o => o.RefundedAmount),
                OrderDiscountInclTax = result.Sum(o => o.OrderSubTotalDiscountInclTax)
            });

            // Each month line is dated the first day of its month at midnight. For example, every
            // order created in month M of year Y lands on the line dated day 1 of M.
            var list = query.Select(ra => new SalesReportLine()
            {
                SalesDate = DbFunctions.CreateDateTime(ra.Key.Year, ra.Key.Month,  1, 0, 0, 0).Value,
                CountOrders = ra.OrderCount,
                SumShippingExclTax = ra.OrderShippingExclTaxSum,
                SumTax = ra.OrderTaxSum,
                SumOrders = ra.OrderTotalSum,
                PaymentStatus = ps.HasValue ? ps.Value.ToString() : "",
                SumDiscountInclTax = ra.OrderDiscountInclTax,
                OrderStatus = os.HasValue ? os.Value.ToString() : ""
            }).ToList();

            // Item groups are turned into the first day of their month too, so CompareTo matches
            // them to the line of the same month and year.
            foreach (var entity_line in list)
            {
                foreach (var qty in quantity_per_month_result)
                {
                    DateTime date = new DateTime(qty.date.Year, qty.date.Month,1);
                    if (entity_line.SalesDate.CompareTo(date) == 0)
                    {
                        entity_line.ProductItemsSold = qty.quantity;
                        break;
                    }
                }

            }

            return list;



        }


    }
}
