using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Core.Domain.Shipping;
using System;
using System.Collections.Generic;

namespace Albelio.Services.Fenmetor.Reports
{
    /// <summary>
    /// Filters left null are not applied, and storeId 0 covers all stores.
    /// </summary>
    public interface ISalesReportServices
    {
        /// <summary>
        /// Builds one line for a single payment method. pm is matched against the order's payment
        /// method system name, and pmLabel only names the line. The dates bound the paid date, not
        /// the creation date.
        /// </summary>
        Core.Domain.Fenmetor.PaymentDistributionReportLine PaymentDistributionReport(int storeId, string pm, string pmLabel, DateTime? startDate, DateTime? endDate, OrderStatus? os = null, PaymentStatus? ps = null, ShippingStatus? ss = null);

        /// <summary>
        /// The dates bound the order creation date. Returns one line per size, most sold first.
        /// </summary>
        IList<Core.Domain.Fenmetor.SizeDistributionReportLine> SizeDistributionReport(int storeId, DateTime? startDate, DateTime? endDate, OrderStatus? os = null, PaymentStatus? ps = null, ShippingStatus? ss = null);

        /// <summary>
        /// Get "order by sale singles, grouped by day"
        /// </summary>
        /// <param name="vendorId"></param>
        /// <param name="os">Filter by order status</param>
        /// <param name="ps">Filter by payment status</param>
        /// <param name="ss">Filter by shipping status</param>
        /// <param name="startTimeUtc">Filter by report start time</param>
        /// <param name="endTimeUtc">Filter by report end time</param>
        /// <returns>List of sales per day</returns>
        IList<Core.Domain.Fenmetor.SalesReportLine> GetSalesPerDayReport(int storeId = 0, int vendorId = 0, OrderStatus? os = null, PaymentStatus? ps = null, ShippingStatus? ss = null, DateTime? startTimeUtc = null, DateTime? endTimeUtc = null);

        /// <summary>
        /// Get "order by sale singles, grouped by month"
        /// </summary>
        /// <param name="vendorId"></param>
        /// <param name="os">Filter by order status</param>
        /// <param name="ps">Filter by payment status</param>
        /// <param name="ss">Filter by shipping status</param>
        /// <param name="startTimeUtc">Filter by report start time</param>
        /// <param name="endTimeUtc">Filter by report end time</param>
        /// <returns>List of sales grouped per month</returns>
        IList<Core.Domain.Fenmetor.SalesReportLine> GetSalesPerMonthReport(int storeId = 0, int vendorId = 0, OrderStatus? os = null, PaymentStatus? ps = null, ShippingStatus? ss = null, DateTime? startTimeUtc = null, DateTime? endTimeUtc = null);
    }
}
