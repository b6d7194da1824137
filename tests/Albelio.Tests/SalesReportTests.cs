/*
 * Checks the shop's sales reports against orders written straight into the repositories. Prepare
 * stores five orders once per database, and both tests that use it call it first, so the expected
 * sums are worked out from those five orders. The best-seller test instead writes its own products
 * and orders under unique names and filters the report down to them. Report actions are posted
 * through the shop admin tests' helper, and Lines unwraps their JSON rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using Albelio.Admin.Controllers;
using Albelio.Core.Data;
using Albelio.Admin.Models.Fenmetor.Orders;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Fenmetor;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Web.Framework.Kendoui;
using Autofac;
using Xunit;

namespace Albelio.Tests
{
    /// <summary>
    /// The sales reports over orders prepared in the data
    /// </summary>
    public class SalesReportTests
    {
        private static void Prepare()
        {
            using (var scope = Program.BeginRequest())
            {
                var orders = scope.Resolve<IRepository<Order>>();
                // Returns early when an order of the third order's payment method already exists
                // in the prepared year, so repeated runs never add the orders twice and the sums
                // stay fixed.
                if (orders.Table.Any(o => o.PaymentMethodSystemName == "Payments.PayPalStandard" && o.CreatedOnUtc.Year == 2020))
                    return;
                var items = scope.Resolve<IRepository<OrderItem>>();
                // Each order's tax is a tenth of its subtotal and its shipping is 5, so its total
                // is subtotal - discount + subtotal/10 + 5; e.g. 100 with discount 10 gives 105.
                // Each line becomes an order item whose PriceInclTax is the given price and whose
                // attribute text carries the size.
                void Add(string created, decimal subtotal, decimal discount, OrderStatus status, PaymentStatus paymentStatus, string method, params (int quantity, int price, string size)[] lines)
                {
                    var order = new Order
                    {
                        StoreId = 1, CustomerId = 2, OrderStatus = status, PaymentStatus = paymentStatus, PaymentMethodSystemName = method,
                        OrderSubtotalInclTax = subtotal, OrderSubTotalDiscountInclTax = discount, OrderTax = subtotal / 10, OrderShippingExclTax = 5,
                        OrderTotal = subtotal - discount + subtotal / 10 + 5, CreatedOnUtc = DateTime.Parse(created), PaidDateUtc = DateTime.Parse(created)
                    };
                    // The order is inserted first so its Id can be used by its items.
                    orders.Insert(order);
                    foreach (var line in lines)
                        items.Insert(new OrderItem { OrderId = order.Id, ProductId = 1, Quantity = line.quantity, PriceInclTax = line.price, AttributeDescription = line.size });
                }
                // Two paid complete orders share the first day; their three items sell 2 + 1 + 1 =
                // 4 units.
                Add("2020-03-02 10:00", 100, 10, OrderStatus.Complete, PaymentStatus.Paid, "Payments.BankTransfer", (2, 60, "Size: M"), (1, 40, "Color: Red<br />Size: L"));
                Add("2020-03-02 15:00", 50, 0, OrderStatus.Complete, PaymentStatus.Paid, "Payments.VeritransVTWeb", (1, 50, "Size: M"));
                // Paid but only processing, so it counts in the day list and the payment report
                // but not in the monthly or size reports.
                Add("2020-03-05 09:00", 80, 0, OrderStatus.Processing, PaymentStatus.Paid, "Payments.PayPalStandard", (4, 80, "Size: S"));
                // Pending and unpaid: it shows only when no payment status is filtered.
                Add("2020-03-06 09:00", 70, 0, OrderStatus.Pending, PaymentStatus.Pending, "Payments.BankTransfer", (1, 70, "Size: M"));
                Add("2020-02-14 12:00", 200, 20, OrderStatus.Complete, PaymentStatus.Paid, "Payments.BankTransfer", (3, 200, "Size: L"));
            }
        }

        /// <summary>
        /// Grid actions wrap their rows in a DataSourceResult, while chart actions return the list
        /// directly; either way the rows are cast to IList&lt;T&gt;, which throws for any other
        /// type.
        /// </summary>
        internal static IList<T> Lines<T>(ActionResult result) => (IList<T>)(((JsonResult)result).Data is DataSourceResult grid ? grid.Data : ((JsonResult)result).Data);

        [Fact]
        public void Sales_per_day_and_per_month_sum_the_orders_and_are_exported()
        {
            Prepare();
            var days = Lines<SalesReportLine>(ShopAdminTests.Post<ReportController>("SalesList", $"StartDate=2020-03-01&EndDate=2020-03-31&PaymentStatusId={(int)PaymentStatus.Paid}"));
            // Sales is subtotal less discount: (100 - 10) + 50 = 140 on the first day, with tax 10
            // + 5 = 15 and shipping 5 + 5 = 10. The processing order alone gives 80, 8 and 5.
            Assert.Equal(new[] { "2020-03-02 2 orders 4 items 140 sales 15 tax 10 shipping 10 discounts", "2020-03-05 1 orders 4 items 80 sales 8 tax 5 shipping 0 discounts" },
                days.Select(d => $"{d.SalesDate:yyyy-MM-dd} {d.CountOrders} orders {d.ProductItemsSold} items {d.SumOrders:0} sales {d.SumTax:0} tax {d.SumShippingExclTax:0} shipping {d.SumDiscountInclTax:0} discounts"));
            //with no payment status the days hold the orders of every status
            var everyStatus = Lines<SalesReportLine>(ShopAdminTests.Post<ReportController>("SalesList", "StartDate=2020-03-01&EndDate=2020-03-31"));
            // The pending order's day is added to the two paid days.
            Assert.Equal(new[] { 2, 5, 6 }, everyStatus.Select(d => d.SalesDate.Day).OrderBy(d => d));

            //the complete orders of each month
            var months = Lines<SalesReportLine>(ShopAdminTests.Post<ReportController>("SalesMonthList", $"PaymentStatusId={(int)PaymentStatus.Paid}")).Where(m => m.SalesDate.Year == 2020);
            // The earlier month has 200 - 20 = 180. The later one keeps only its two complete
            // orders, dropping the processing one, so 140 again. The year filter keeps out months
            // from other tests' orders.
            Assert.Equal(new[] { "2020-02 1 orders 3 items 180", "2020-03 2 orders 4 items 140" },
                months.OrderBy(m => m.SalesDate).Select(m => $"{m.SalesDate:yyyy-MM} {m.CountOrders} orders {m.ProductItemsSold} items {m.SumOrders:0}"));

            //the export: the workbook the page made comes back as its file
            var workbook = Encoding.UTF8.GetBytes("<Workbook><Row><Cell>2020-03-02</Cell><Cell>140</Cell></Row></Workbook>");
            // The posted base64 is decoded back into the file body, and the content type and file
            // name are taken from the form.
            var file = (FileContentResult)ShopAdminTests.Post<ReportController>("Excel_Export_Save",
                "contentType=application/vnd.ms-excel&fileName=SalesPerDay.xls&base64=" + Convert.ToBase64String(workbook));
            Assert.Equal(new object[] { workbook, "application/vnd.ms-excel", "SalesPerDay.xls" }, new object[] { file.FileContents, file.ContentType, file.FileDownloadName });
        }

        [Fact]
        public void Paid_orders_are_distributed_by_payment_method_and_complete_order_items_by_size()
        {
            Prepare();
            var payments = Lines<PaymentDistributionReportLine>(ShopAdminTests.Post<ReportController>("PaymentDistributionReportChart", "StartDate=2020-02-01&EndDate=2020-03-31"));
            // Sums are the order totals of paid orders: 50 + 5 + 5 = 60 for the card order, 105 +
            // (200 - 20 + 20 + 5) = 310 for the two paid bank transfers, and 80 + 8 + 5 = 93. The
            // pending bank transfer is left out.
            Assert.Equal(new[] { "Credit card 1 60", "Bank transfer 2 310", "PayPal 1 93" }, payments.Select(p => $"{p.PaymentMethod} {p.CountOrders} {p.SumOrders:0}"));

            var sizes = Lines<SizeDistributionReportLine>(ShopAdminTests.Post<ReportController>("SizeDistributionReportChart", "StartDate=2020-02-01&EndDate=2020-03-31"));
            // Only items of complete orders count, grouped by the size after "Size: ", even when
            // another attribute comes first. Amounts add each line's price without multiplying by
            // quantity: L is 1 + 3 units for 40 + 200, and M is 2 + 1 units for 60 + 50.
            Assert.Equal(new[] { "L 4 240", "M 3 110" }, sizes.Select(s => $"{s.Size} {s.TotalQuantity} {s.TotalAmount:0}"));
        }

        [Fact]
        public void Best_sellers_rank_the_products_of_paid_orders_by_quantity_with_their_revenue()
        {
            string dress, scarf;
            using (var scope = Program.BeginRequest())
            {
                var products = scope.Resolve<IRepository<Product>>();
                var orders = scope.Resolve<IRepository<Order>>();
                var items = scope.Resolve<IRepository<OrderItem>>();
                // A GUID in each name keeps these products apart from rows left by earlier runs,
                // which the report filter relies on.
                dress = "Dress " + Guid.NewGuid();
                scarf = "Scarf " + Guid.NewGuid();
                // The dress is created 30 days back and the scarf now, which gives the report's
                // ages of 30 and 0 days.
                var dressProduct = new Product { Name = dress, Sku = "D-1", StockQuantity = 7, ProductCost = 10, Published = true, CreatedOnUtc = DateTime.UtcNow.AddDays(-30) };
                var scarfProduct = new Product { Name = scarf, Sku = "S-1", StockQuantity = 3, ProductCost = 5, Published = true, CreatedOnUtc = DateTime.UtcNow };
                products.Insert(dressProduct);
                products.Insert(scarfProduct);
                void Sell(PaymentStatus paymentStatus, Product product, int quantity, decimal priceExclTax)
                {
                    var order = new Order { StoreId = 1, CustomerId = 2, OrderStatus = OrderStatus.Complete, PaymentStatus = paymentStatus, CreatedOnUtc = DateTime.UtcNow };
                    orders.Insert(order);
                    items.Insert(new OrderItem { OrderId = order.Id, ProductId = product.Id, Quantity = quantity, PriceExclTax = priceExclTax, PriceInclTax = priceExclTax });
                }
                Sell(PaymentStatus.Paid, scarfProduct, 2, 30);
                Sell(PaymentStatus.Paid, dressProduct, 2, 100);
                Sell(PaymentStatus.Paid, dressProduct, 1, 50);
                // A pending sale of 5 scarves, which would outrank the dress if it were counted.
                Sell(PaymentStatus.Pending, scarfProduct, 5, 75);
            }

            //the dress sold more than the scarf (whose unpaid order is not counted); revenue: amount less cost
            var lines = ((IEnumerable<BestsellersReportLineModel>)((DataSourceResult)((JsonResult)ShopAdminTests.Post<PelbenexReportController>(
                "BestsellersReportList", "Page=1&PageSize=1000")).Data).Data).Where(l => l.ProductName == dress || l.ProductName == scarf);
            // Revenue is sales less cost times quantity: for the dress 100 + 50 - 10 × 3 = 120,
            // for the scarf 30 - 5 × 2 = 20. Stock comes from the product.
            Assert.Equal(new[] { "D-1 3 sold, 7 in stock, 30 days, $120.00", "S-1 2 sold, 3 in stock, 0 days, $20.00" },
                lines.Select(l => $"{l.SKU} {l.QtySold} sold, {l.Stock} in stock, {l.Age} days, {l.Revenue}"));
        }
    }
}
