using System;
using Albelio.Core;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Core.Domain.Shipping;

namespace Albelio.Services.Orders
{
    /// <summary>
    /// Order report service
    /// </summary>
    public partial interface IOrderReportService
    {
        /// <summary>
        /// The products sold by the order items of the orders that match, each with its quantity and amount sold
        /// </summary>
        /// <param name="categoryId">Category identifier; 0 for all</param>
        /// <param name="manufacturerId">Manufacturer identifier; 0 for all (this platform maps no product to a manufacturer)</param>
        /// <param name="storeId">Store identifier; 0 for all</param>
        /// <param name="vendorId">Vendor identifier; 0 for all</param>
        /// <param name="createdFromUtc">Orders created from (UTC); null for all</param>
        /// <param name="createdToUtc">Orders created to (UTC); null for all</param>
        /// <param name="os">Order status; null for all</param>
        /// <param name="ps">Payment status; null for all</param>
        /// <param name="ss">Shipping status; null for all</param>
        /// <param name="billingCountryId">Billing country identifier; 0 for all</param>
        /// <param name="orderBy">1: by quantity; 2: by amount</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <param name="showHidden">Whether unpublished products are reported too</param>
        IPagedList<BestsellersReportLine> BestSellersReport(int categoryId = 0, int manufacturerId = 0, int storeId = 0, int vendorId = 0,
            DateTime? createdFromUtc = null, DateTime? createdToUtc = null, OrderStatus? os = null, PaymentStatus? ps = null,
            ShippingStatus? ss = null, int billingCountryId = 0, int orderBy = 1, int pageIndex = 0, int pageSize = int.MaxValue,
            bool showHidden = false);
    }
}
