using System;

namespace Albelio.Core.Domain.Fenmetor
{
    /// <summary>
    /// A line of the sales report: the orders of a day (or of a month)
    /// </summary>
    public class SalesReportLine
    {
        public DateTime SalesDate { get; set; }

        public int CountOrders { get; set; }

        public int ProductItemsSold { get; set; }

        public decimal SumShippingExclTax { get; set; }

        public decimal SumTax { get; set; }

        public decimal SumOrders { get; set; }

        public decimal SumDiscountInclTax { get; set; }

        public string PaymentStatus { get; set; }

        public string OrderStatus { get; set; }
    }
}
