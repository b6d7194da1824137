/*
 * Holds the view models of the admin order reports, spread over three namespaces. OrderListModel
 * and ReportViewModels carry the dropdown options of the report filters. Their constructors create
 * empty lists, so a view can enumerate them before a controller fills them. AllOrderItemsListModel
 * is one row of the all-order-items report, and BestsellersReportLineModel is one row of the best
 * sellers report.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Orders
{
    /// <summary>
    /// The filters of the orders' report page
    /// </summary>
    public partial class OrderListModel : BaseAlbelioModel
    {
        public OrderListModel()
        {
            AvailableOrderStatuses = new List<SelectListItem>();
            AvailablePaymentStatuses = new List<SelectListItem>();
            AvailableShippingStatuses = new List<SelectListItem>();
        }

        public IList<SelectListItem> AvailableOrderStatuses { get; set; }

        public IList<SelectListItem> AvailablePaymentStatuses { get; set; }

        public IList<SelectListItem> AvailableShippingStatuses { get; set; }

        public bool IsLoggedInAsVendor { get; set; }
    }
}

namespace Albelio.Admin.Models.Fenmetor
{
    /// <summary>
    /// The filters of a sales report page
    /// </summary>
    public partial class ReportViewModels : BaseAlbelioModel
    {
        /// <summary>
        /// Same as the order list filters but with no shipping status list; both lists start empty.
        /// </summary>
        public ReportViewModels()
        {
            AvailableOrderStatuses = new List<SelectListItem>();
            AvailablePaymentStatuses = new List<SelectListItem>();
        }

        public IList<SelectListItem> AvailableOrderStatuses { get; set; }

        public IList<SelectListItem> AvailablePaymentStatuses { get; set; }
    }
}

namespace Albelio.Admin.Models.Fenmetor.Orders
{
    /// <summary>
    /// An order item of the report of all order items, with its customer
    /// </summary>
    public partial class AllOrderItemsListModel : BaseAlbelioModel
    {
        /// <summary>
        /// SalesDate and Dob are strings rather than DateTime values, so whoever fills the row
        /// chooses their format.
        /// </summary>
        public string SalesDate { get; set; }

        public int OrderId { get; set; }

        public int CustomerId { get; set; }

        public string Username { get; set; }

        public string Email { get; set; }

        public string CustomerName { get; set; }

        public string CustomerRole { get; set; }

        public string Gender { get; set; }

        public string Location { get; set; }

        public string Dob { get; set; }

        /// <summary>
        /// Stored as given; the model does not compute it from Dob.
        /// </summary>
        public int Age { get; set; }

        public string ProductName { get; set; }

        public string StyleNumber { get; set; }

        public string SKU { get; set; }

        public string Collection { get; set; }

        public string Color { get; set; }

        public string Size { get; set; }

        public int Quantity { get; set; }

        /// <summary>
        /// The money fields are decimal; ItemProfit, Subtotal and DiscountPercentage are filled in
        /// as given, none is computed here from the other fields.
        /// </summary>
        public decimal PriceSold { get; set; }

        public decimal Subtotal { get; set; }

        public decimal Discount { get; set; }

        public decimal DiscountPercentage { get; set; }

        public decimal ItemProfit { get; set; }

        public string PaymentMethod { get; set; }

        public decimal ShippingCost { get; set; }
    }

    /// <summary>
    /// A line of the best sellers report (PelbenexReport/BestsellersReportList)
    /// </summary>
    public partial class BestsellersReportLineModel : BaseAlbelioModel
    {
        public int ProductId { get; set; }

        public string ProductName { get; set; }

        public string SKU { get; set; }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// A separate value, not derived from CreatedDate within this model.
        /// </summary>
        public int Age { get; set; }

        public int Stock { get; set; }

        public int QtySold { get; set; }

        /// <summary>
        /// A string, unlike the decimal money fields of the order items row, so it holds text
        /// already formatted by whoever fills it.
        /// </summary>
        public string Revenue { get; set; }
    }
}
