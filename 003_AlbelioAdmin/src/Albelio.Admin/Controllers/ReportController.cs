/*
 * Serves the admin sales reports. Each report has a page action that builds filter drop-downs for
 * its view and a data action that answers with JSON. Most data actions first check the
 * order-management permission and return empty content for vendor accounts. Some fill missing
 * dates with defaults based on the user's local day. They then either call the sales report
 * service or open a LINQ to SQL data context on the configured connection string to query a
 * reporting view. Rows are reshaped or grouped and wrapped in a grid result, and small private
 * helpers strip label prefixes from attribute, payment-method and role text. Every report data
 * action is output-cached per parameter set for 300 seconds.
 */
using Albelio.Admin.Extensions;
using Albelio.Admin.Fenmetor;
using Albelio.Admin.Models.Common;
using Albelio.Admin.Models.Fenmetor.Orders;
using Albelio.Admin.Models.Orders;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Fenmetor;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Core.Domain.Shipping;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Services.Customers;
using Albelio.Services.Directory;
using Albelio.Services.Fenmetor.Reports;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.Orders;
using Albelio.Services.Security;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Kendoui;
using Albelio.Web.Framework.Mvc;
using Albelio.Web.Framework.Security;
using Albelio.Admin.Models.Fenmetor;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Albelio.Admin.Controllers
{
    /// <summary>
    /// Groups the report pages and their JSON feeds; AccessDeniedView, inherited from the base
    /// admin controller, is returned when a page's permission check fails.
    /// </summary>
    public class ReportController : BaseAdminController
    {
        #region Fields

        private readonly IOrderService _orderService;
        private readonly IOrderReportService _orderReportService;
        /// <summary>
        /// Converts the server clock to the user's time zone for default date ranges, and order
        /// timestamps to user time for display.
        /// </summary>
        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly IPriceFormatter _priceFormatter;
        private readonly ILocalizationService _localizationService;
        private readonly IWorkContext _workContext;
        private readonly ICountryService _countryService;
        private readonly IProductService _productService;
        private readonly IPermissionService _permissionService;
        private readonly ICategoryService _categoryService;
        private readonly IManufacturerService _manufacturerService;
        /// <summary>
        /// Supplies the payment, size, per-day and per-month aggregates; the best-products and
        /// order-items reports query their views directly instead.
        /// </summary>
        private readonly ISalesReportServices _salesReportService;
        /// <summary>
        /// Used only to batch-load the customers behind the order item rows so their personal
        /// attributes can be added.
        /// </summary>
        private readonly ICustomerService _customerService;

        #endregion Fields

        #region Ctor

        public ReportController(IOrderService orderService,
            IOrderReportService orderReportService,
            IDateTimeHelper dateTimeHelper,
            IPriceFormatter priceFormatter,
            ILocalizationService localizationService,
            IWorkContext workContext,
            ICountryService countryService,
            IProductService productService,
            IPermissionService permissionService,
            ICategoryService categoryService,
            IManufacturerService manufacturerService,
            ISalesReportServices salesReportService,
            ICustomerService customerService)
        {
            _orderService = orderService;
            _orderReportService = orderReportService;
            _dateTimeHelper = dateTimeHelper;
            _priceFormatter = priceFormatter;
            _localizationService = localizationService;
            _workContext = workContext;
            _countryService = countryService;
            _productService = productService;
            _permissionService = permissionService;
            _categoryService = categoryService;
            _manufacturerService = manufacturerService;
            _salesReportService = salesReportService;
            _customerService = customerService;
        }

        #endregion Ctor

        /// <summary>
        /// Builds the filter model for the order list page: three status drop-downs, each headed by
        /// an 'All' entry, with an optional preselection taken from the query-string ids.
        /// </summary>
        public ActionResult Index(int? orderStatusId = null,
            int? paymentStatusId = null, int? shippingStatusId = null)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageOrders))
                return AccessDeniedView();            

            var model = new OrderListModel();
            //order statuses
            model.AvailableOrderStatuses = OrderStatus.Pending.ToSelectList(false).ToList();
            // The localized 'All' entry goes to index 0 with value "0", so it is listed first and
            // a zero id means no status filter.
            model.AvailableOrderStatuses.Insert(0, new SelectListItem { Text = _localizationService.GetResource("Admin.Common.All"), Value = "0" });
            // The id is matched against each item's Value as a string, so an id that matches no
            // item leaves the list with no selection.
            if (orderStatusId.HasValue)
            {
                //pre-select value?
                var item = model.AvailableOrderStatuses.FirstOrDefault(x => x.Value == orderStatusId.Value.ToString());
                if (item != null)
                    item.Selected = true;
            }
            //payment statuses
            model.AvailablePaymentStatuses = PaymentStatus.Pending.ToSelectList(false).ToList();
            model.AvailablePaymentStatuses.Insert(0, new SelectListItem { Text = _localizationService.GetResource("Admin.Common.All"), Value = "0" });
            if (paymentStatusId.HasValue)
            {
                //pre-select value?
                var item = model.AvailablePaymentStatuses.FirstOrDefault(x => x.Value == paymentStatusId.Value.ToString());
                if (item != null)
                    item.Selected = true;
            }

            //shipping statuses
            model.AvailableShippingStatuses = ShippingStatus.NotYetShipped.ToSelectList(false).ToList();
            model.AvailableShippingStatuses.Insert(0, new SelectListItem { Text = _localizationService.GetResource("Admin.Common.All"), Value = "0" });
            if (shippingStatusId.HasValue)
            {
                //pre-select value?
                var item = model.AvailableShippingStatuses.FirstOrDefault(x => x.Value == shippingStatusId.Value.ToString());
                if (item != null)
                    item.Selected = true;
            }

            // Lets the view know whether the signed-in user is acting as a vendor.
            model.IsLoggedInAsVendor = _workContext.CurrentVendor != null;

            return View(model);

        }

        #region Payment Distribution

        /// <summary>
        /// Rendered only from inside another view; returning empty content on a failed permission
        /// check lets the host page still render without this block.
        /// </summary>
        [ChildActionOnly]
        public ActionResult PaymentDistributionReport()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageOrders))
                return Content("");

            return PartialView();
        }

        /// <summary>
        /// Returns one line per fixed payment method, each counting only paid payments in store 0
        /// over the optional date range. The cache keeps a separate copy for every
        /// StartDate/EndDate combination.
        /// </summary>
        [OutputCache(Duration = 300, VaryByParam = "*")]
        public ActionResult PaymentDistributionReportChart(DateTime? StartDate, DateTime? EndDate)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageOrders))
                return Content("");
            // Vendors get an empty response rather than an access-denied page, so a chart embedded
            // in a page simply shows nothing.
            if (_workContext.CurrentVendor != null)
            {
                //Vendors cannot see stats for other vendors
                return Content("");
            }


            //Order Status
            var Report = new List<PaymentDistributionReportLine>();

            // Each call is a separate service query keyed by a payment-method system name, with
            // pmLabel as the text shown for that line. The three lines are added in a fixed order,
            // and the JSON array keeps that order.
            var reportCC = _salesReportService.PaymentDistributionReport(
                storeId: 0,
                pm: "Payments.VeritransVTWeb",
                pmLabel: "Credit card",
                startDate: StartDate,
                endDate: EndDate,
                ps: PaymentStatus.Paid
                
                );
            Report.Add(reportCC);

            var reportBT = _salesReportService.PaymentDistributionReport(
                storeId: 0,
                pm: "Payments.BankTransfer",
                pmLabel: "Bank transfer",
                startDate: StartDate,
                endDate: EndDate,
                ps: PaymentStatus.Paid
                
                );
            Report.Add(reportBT);

            var reportPP = _salesReportService.PaymentDistributionReport(
                storeId: 0,
                pm: "Payments.PayPalStandard",
                pmLabel: "PayPal",
                startDate: StartDate,
                endDate: EndDate,
                ps: PaymentStatus.Paid
                
                );
            Report.Add(reportPP);

            // AllowGet is required because this action answers GET requests, and MVC refuses to
            // serialize JSON for GET without it.
            return Json(Report, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region Size Distribution

        /// <summary>
        /// Host for the size chart. Like the payment block, it renders empty content when the
        /// permission check fails.
        /// </summary>
        [ChildActionOnly]
        public ActionResult SizeDistribution()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageOrders))
                return Content("");

            return PartialView();
        }

        /// <summary>
        /// Returns the size distribution of completed orders in store 0 for the optional date
        /// range. It answers POST only.
        /// </summary>
        [HttpPost]
        [OutputCache(Duration = 300, VaryByParam = "*")]
        public ActionResult SizeDistributionReportChart(DateTime? StartDate, DateTime? EndDate)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageOrders))
                return Content("");
            if (_workContext.CurrentVendor != null)
            {
                //Vendors cannot see stats for other vendors
                return Content("");
            }
            var report = _salesReportService.SizeDistributionReport(
                    storeId: 0, startDate: StartDate, endDate: EndDate, os: OrderStatus.Complete
                );




            // Plain Json is enough here because the action is POST-only; the GET restriction does
            // not apply.
            return Json(report);
        }

        #endregion


        #region 'Report Sales Per Day'

        /// <summary>
        /// The page itself needs OrderCountryReport, while its grid feed SalesList checks
        /// ManageOrders, so the grid only fills for users who hold both.
        /// </summary>
        public ActionResult Sales()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.OrderCountryReport))
                return AccessDeniedView();
                       

            var model = new ReportViewModels();
            

            //order statuses
            model.AvailableOrderStatuses = OrderStatus.Pending.ToSelectList(false).ToList();
            model.AvailableOrderStatuses.Insert(0, new SelectListItem { Text = _localizationService.GetResource("Admin.Common.All"), Value = "0" });
            

            //payment statuses
            model.AvailablePaymentStatuses = PaymentStatus.Pending.ToSelectList(false).ToList();
            model.AvailablePaymentStatuses.Insert(0, new SelectListItem { Text = _localizationService.GetResource("Admin.Common.All"), Value = "0" });
            model.AvailablePaymentStatuses = PaymentStatus.Paid.ToSelectList(false).ToList();
            // Preselects Paid by comparing each item's Text with the enum member name. The match
            // only succeeds while the list text equals that name.
            var item = model.AvailablePaymentStatuses.FirstOrDefault(x => x.Text == PaymentStatus.Paid.ToString());
            if (item != null)
                item.Selected = true; 
                        

            
            return View(model);

        }

        /// <summary>
        /// Grid feed for daily sales. A missing StartDate defaults to 14 days before the user's
        /// current day, and a missing EndDate defaults to that day.
        /// </summary>
        [OutputCache(Duration = 300, VaryByParam = "*")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult SalesList(DataSourceRequest command, DateTime? StartDate, DateTime? EndDate, int? PaymentStatusId = 0)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageOrders))
                return Content("");
            if (_workContext.CurrentVendor != null)
            {
                //Vendors cannot see stats for other vendors
                return Content("");
            }


            // Only the date part of the user's local now is used, so default boundaries fall at
            // midnight.
            var userNow = _dateTimeHelper.ConvertToUserTime(DateTime.Now);
            var currentTimeZone = _dateTimeHelper.CurrentTimeZone;
            DateTime begindatum;
            DateTime einddatum;
            if (StartDate != null)
            {
                begindatum = StartDate.Value;
            } else
            {
                // Example: if the user's today is the 20th of a month, the start becomes the 6th
                // at 00:00 and the end the 20th at 00:00.
                begindatum = new DateTime(userNow.Year, userNow.Month, userNow.Day).AddDays(-14);
            }
            if (EndDate != null)
            {
                einddatum = EndDate.Value;
            }
            else
            {
                einddatum = new DateTime(userNow.Year, userNow.Month, userNow.Day);
            }

            
            // A null or zero id becomes null, so no payment status is passed to the service. Any
            // positive id is cast straight to PaymentStatus.
            var paymentStatus = (PaymentStatusId > 0 ? (PaymentStatus?)PaymentStatusId : null);


            IList<SalesReportLine> report;
            // The boundaries go to the service exactly as picked or defaulted.
            report = _salesReportService.GetSalesPerDayReport(
                ps: paymentStatus,
                startTimeUtc: begindatum,
                endTimeUtc: einddatum
            );

            // The whole result is sent at once, with Total equal to the number of rows returned.
            var gridModel = new DataSourceResult
            {
                Data = report,
                Total = report.Count
            };

            return Json(gridModel);

        }

        #endregion

        #region 'Report Sales Per Month'

        /// <summary>
        /// Same filter model as the daily sales page, guarded by the OrderCountryReport permission.
        /// </summary>
        public ActionResult SalesPerMonth()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.OrderCountryReport))
                return AccessDeniedView();


            var model = new ReportViewModels();


            //order statuses
            model.AvailableOrderStatuses = OrderStatus.Pending.ToSelectList(false).ToList();
            model.AvailableOrderStatuses.Insert(0, new SelectListItem { Text = _localizationService.GetResource("Admin.Common.All"), Value = "0" });


            //payment statuses
            model.AvailablePaymentStatuses = PaymentStatus.Pending.ToSelectList(false).ToList();
            model.AvailablePaymentStatuses.Insert(0, new SelectListItem { Text = _localizationService.GetResource("Admin.Common.All"), Value = "0" });
            model.AvailablePaymentStatuses = PaymentStatus.Paid.ToSelectList(false).ToList();
            var item = model.AvailablePaymentStatuses.FirstOrDefault(x => x.Text == PaymentStatus.Paid.ToString());
            if (item != null)
                item.Selected = true;



            return View(model);

        }

        /// <summary>
        /// Grid feed for monthly sales of completed orders, from a fixed starting month up to the
        /// end of the user's current month.
        /// </summary>
        [OutputCache(Duration = 300, VaryByParam = "*")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult SalesMonthList(DataSourceRequest command, DateTime? StartDate, DateTime? EndDate, int? PaymentStatusId = 0)
        {
            // A null ActionResult is turned into an empty response by MVC, so invalid input yields
            // no body.
            if (!ModelState.IsValid)
            {
                return null;
            }
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageOrders))
                return Content("");
            if (_workContext.CurrentVendor != null)
            {
                //Vendors cannot see stats for other vendors
                return Content("");
            }
            var userNow = _dateTimeHelper.ConvertToUserTime(DateTime.Now);
            var currentTimeZone = _dateTimeHelper.CurrentTimeZone;
            // The start of the range is a fixed first-of-month set in code, independent of the
            // request.
            var begindatum = new DateTime(2016, 6, 1);
            DateTime einddatum;
            // The end is the first day of the next month, rolling the year over in December.
            // Example: in month 12 of year Y the end is January 1 of Y+1; in month 5 it is the 1st
            // of month 6.
            if (userNow.Month == 12)
            {
                int year = userNow.Year + 1;
                einddatum = new DateTime(year, 1, 1);

            }
            else
            {
                int year = userNow.Year;
                einddatum = new DateTime(year, userNow.Month + 1, 1);
            }



            var paymentStatus = (PaymentStatusId > 0 ? (PaymentStatus?)PaymentStatusId : null);
            // Only completed orders are counted. The payment filter follows the same
            // zero-means-none rule as the daily report.
            var orderStatus = OrderStatus.Complete;

            IList<SalesReportLine> report;
            report = _salesReportService.GetSalesPerMonthReport(
                ps: paymentStatus, os: orderStatus,
                startTimeUtc: begindatum,
                endTimeUtc: einddatum
            );

            var gridModel = new DataSourceResult
            {
                Data = report,
                Total = report.Count
            };

            return Json(gridModel);

        }

        #endregion





        #region 'Report Best Products'

        /// <summary>
        /// Offers only Paid as the payment status, preselected, with no 'All' entry.
        /// </summary>
        public ActionResult BestProducts()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.OrderCountryReport))
                return AccessDeniedView();

            var model = new ReportViewModels();
            
            //payment statuses
            model.AvailablePaymentStatuses = PaymentStatus.Paid.ToSelectList(false).ToList();
            var item = model.AvailablePaymentStatuses.FirstOrDefault(x => x.Text == PaymentStatus.Paid.ToString());
            if (item != null)
                item.Selected = true;

            return View(model);

        }

        /// <summary>
        /// Grid feed of best-selling products. A missing StartDate defaults to 7 days before the
        /// user's current day and a missing EndDate to that day, both at midnight.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [OutputCache(Duration = 300, VaryByParam = "*")]
        public ActionResult BestProductReportLine(DataSourceRequest command, DateTime? StartDate, DateTime? EndDate, int? PaymentStatusId = 0)
        {
            if (!ModelState.IsValid)
            {
                return null;
            }
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageOrders))
                return Content("");
            if (_workContext.CurrentVendor != null)
            {
                //Vendors cannot see stats for other vendors
                return Content("");
            }

            var userNow = _dateTimeHelper.ConvertToUserTime(DateTime.Now);
            var currentTimeZone = _dateTimeHelper.CurrentTimeZone;
            DateTime begindatum;
            DateTime einddatum;
            if (StartDate != null)
            {
                begindatum = StartDate.Value;
            }
            else
            {
                begindatum = new DateTime(userNow.Year, userNow.Month, userNow.Day).AddDays(-7);
            }
            if (EndDate != null)
            {
                einddatum = EndDate.Value;
            }
            else
            {
                einddatum = new DateTime(userNow.Year, userNow.Month, userNow.Day);
            }

            // A null or zero id falls back to Paid. A lifted comparison with null is false, so
            // null takes the fallback branch as well.
            PaymentStatusId = PaymentStatusId > 0 ? PaymentStatusId : (int)PaymentStatus.Paid;

            // Loads the stored data settings to get the connection string for the report's own
            // LINQ to SQL context.
            var dataSettingsManager = new DataSettingsManager();
            DataSettings settings = dataSettingsManager.LoadSettings();
            string path = settings.DataConnectionString;

            // The using block disposes the context after the query has been materialized with
            // ToList, so the grid data no longer needs it.
            using (BestProductsRptDataContext _db = new BestProductsRptDataContext(path))
            {
                // Rows are grouped by SKU, name, stock and attribute text, so one product sold in
                // different sizes or colours becomes separate lines. Null SKU, stock, quantity and
                // attribute map to an empty string or 0. FormatAttribute sits in the final
                // projection, which LINQ to SQL evaluates in memory on the fetched rows.
                var report = _db.vwBestSellers.Where(p => p.PaymentStatusId == PaymentStatusId && p.CreatedOnUtc >= begindatum && p.CreatedOnUtc <= einddatum)
                            .GroupBy(p => new { Sku = p.Sku, Name = p.Name, StockQuantity = p.StockQuantity, AttributeDescription = p.AttributeDescription })
                            .Select(grp => new
                            {
                                SKU = grp.Key.Sku == null ? "" : grp.Key.Sku,
                                ProductName = grp.Key.Name,
                                Stock = grp.Key.StockQuantity == null ? 0 : grp.Key.StockQuantity,
                                TotalAmountExcTax = grp.Sum(x => x.PriceExclTax),
                                TotalAmountIncTax = grp.Sum(x => x.PriceInclTax),
                                TotalQuantity = grp.Sum(x => x.Quantity) == null ? 0 : grp.Sum(x => x.Quantity),
                                Size = grp.Key.AttributeDescription == null ? "" : FormatAttribute("Size", grp.Key.AttributeDescription),
                                Color = grp.Key.AttributeDescription == null ? "" : FormatAttribute("Color", grp.Key.AttributeDescription)
                            })
                            .ToList();

                // Only Data is set; every group is sent in one response.
                var gridModel = new DataSourceResult
                {
                    Data = report
                };

                return Json(gridModel);
            }

        }

        /// <summary>
        /// Extracts one labelled value from attribute text whose parts are separated by "&lt;br
        /// /&gt;". Example: "Size: M&lt;br /&gt;Color: Red" with selector "Color" splits into
        /// "Size: M" and "Color: Red", and the second part yields "Red".
        /// </summary>
        private string FormatAttribute(string selector, string attr)
        {
            // The search for the selector ignores case, but the "Selector:" prefix removed below
            // must match the selector's exact case.
            if (attr.ToLower().IndexOf(selector.ToLower()) > -1)
            {
                attr = attr.Replace("<br />", "|");
                string[] split = attr.Split('|');
                foreach (string item in split)
                {
                    if (item.ToLower().IndexOf(selector.ToLower()) > -1)
                    {
                        return item.Replace(selector + ":", "").Trim();
                    }
                }
            }
            // When the selector never occurs, the whole attribute text comes back unchanged, so a
            // product without that attribute shows its full attribute text in that column.
            return attr;

        }


        #endregion


        #region 'All Order Items'

        /// <summary>
        /// Same single-option Paid filter as the best products page, guarded by OrderCountryReport.
        /// </summary>
        public ActionResult AllOrderItems()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.OrderCountryReport))
                return AccessDeniedView();

            var model = new ReportViewModels();

            //payment statuses
            model.AvailablePaymentStatuses = PaymentStatus.Paid.ToSelectList(false).ToList();
            var item = model.AvailablePaymentStatuses.FirstOrDefault(x => x.Text == PaymentStatus.Paid.ToString());
            if (item != null)
                item.Selected = true;

            return View(model);

        }

        /// <summary>
        /// Grid feed listing every order item in the range, enriched with customer details. Date
        /// and payment-status defaults match the best products feed: the last 7 days and Paid.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [OutputCache(Duration = 300, VaryByParam = "*")]
        public ActionResult AllOrderItemsList(DataSourceRequest command, DateTime? StartDate, DateTime? EndDate, int? PaymentStatusId = 0, int billingCountryId =0, int pageIndex = 0, Int32 pageSize = Int32.MaxValue)
        {


            var userNow = _dateTimeHelper.ConvertToUserTime(DateTime.Now);
            var currentTimeZone = _dateTimeHelper.CurrentTimeZone;
            DateTime begindatum;
            DateTime einddatum;
            if (StartDate != null)
            {
                begindatum = StartDate.Value;
            }
            else
            {
                begindatum = new DateTime(userNow.Year, userNow.Month, userNow.Day).AddDays(-7);
            }
            if (EndDate != null)
            {
                einddatum = EndDate.Value;
            }
            else
            {
                einddatum = new DateTime(userNow.Year, userNow.Month, userNow.Day);
            }

            PaymentStatusId = PaymentStatusId > 0 ? PaymentStatusId : (int)PaymentStatus.Paid;

            var dataSettingsManager = new DataSettingsManager();
            DataSettings settings = dataSettingsManager.LoadSettings();
            string path = settings.DataConnectionString;

            using (OrderItemsRptDataContext _db = new OrderItemsRptDataContext(path))
            {
                // Items are ordered by username, and within a user by newest order first. ToList
                // pulls the rows into memory before the data context is disposed.
                var source = _db.vwOrderItems.Where(w => w.PaymentStatusId == PaymentStatusId)
                            .Where(w => w.CreatedOnUtc >= begindatum && w.CreatedOnUtc <= einddatum)                    
                            .OrderBy(o => o.Username)
                            .ThenByDescending(o => o.CreatedOnUtc)
                            .ToList();

                // All customers are fetched in one batch call rather than one lookup per row. The
                // id array can contain repeats when a customer has several items.
                var customerIds = source.Select(c => c.CustomerId).ToArray();
                IList<Customer> customers = _customerService.GetCustomersByIds(customerIds);

                // Select is lazy here, so the projection runs when the JSON result is written. It
                // only touches the in-memory rows and customers, not the disposed context.
                var report = source.Select(x =>
                {
                    // Subtotal is the unit price including tax times quantity. ItemProfit uses
                    // order-level figures: an order subtotal of 100, discount of 10 and product
                    // cost of 30 gives 60.
                    var m = new AllOrderItemsListModel()
                    {
                        SalesDate = string.Format("{0:dd/MM/yyyy}", _dateTimeHelper.ConvertToUserTime(x.CreatedOnUtc)),
                        OrderId = x.OrderId,
                        CustomerId = x.CustomerId,
                        Username = x.Username,
                        Email = x.Email,
                        CustomerRole = FormatMemberRoles(x.MemberRole),
                        ProductName = x.Name,
                        StyleNumber = x.StyleNumber,
                        SKU = x.sku,
                        Collection = "",
                        Color = x.ShortDescription,
                        Size = formatSizeText(x.AttributeDescription),
                        Quantity = x.Quantity,
                        PriceSold = x.UnitPriceInclTax,
                        Subtotal = x.UnitPriceInclTax * x.Quantity,
                        Discount = x.OrderSubTotalDiscountInclTax,
                        ItemProfit = x.OrderSubtotalInclTax - x.OrderSubTotalDiscountInclTax - x.ProductCost,
                        PaymentMethod = formatPaymentMethodText(x.PaymentMethodSystemName)

                    };
                    // The discount is expressed as a percentage of the order subtotal. Example: 10
                    // off a subtotal of 50 gives 20; no discount gives 0.
                    if (x.OrderSubTotalDiscountInclTax > decimal.Zero)
                        m.DiscountPercentage = (x.OrderSubTotalDiscountInclTax / x.OrderSubtotalInclTax * 100);
                    else
                        m.DiscountPercentage = decimal.Zero;

                    // When no customer matches, the name, gender, location, date of birth and age
                    // stay at their defaults.
                    Customer customer = customers.FirstOrDefault(v => v.Id == m.CustomerId);
                    if (customer != null)
                    {
                        m.CustomerName = string.Format("{0} {1}", customer.GetAttribute<string>(SystemCustomerAttributeNames.FirstName), customer.GetAttribute<string>(SystemCustomerAttributeNames.LastName));
                        m.Gender = customer.GetAttribute<string>(SystemCustomerAttributeNames.Gender);
                        m.Location = customer.GetAttribute<string>(SystemCustomerAttributeNames.City);
                        DateTime? dob = customer.GetAttribute<DateTime?>(SystemCustomerAttributeNames.DateOfBirth);
                        // A missing date of birth is shown as a placeholder date with age 0, so
                        // the export columns are never blank for known customers.
                        if (dob != null)
                        {
                            DateTime dt = (DateTime)dob;
                            m.Dob = string.Format("{0:dd/MM/yyyy}", dt);
                            m.Age = CalculateAge(dt);
                        } else
                        {
                            m.Dob = string.Format("{0:dd/MM/yyyy}", new DateTime(1900,1,1));
                            m.Age = 0;
                        }
                    }

                    return m;

                });
                

                var gridModel = new DataSourceResult
                {
                    Data = report
                };

                return Json(gridModel);
            }


        }

        [HttpPost]
        public ActionResult Excel_Export_Save(string contentType, string base64, string fileName)
        {
            // Decodes the posted base64 content and returns it as a download with the caller's
            // content type and file name. Content that is not valid base64 makes
            // Convert.FromBase64String throw a FormatException.
            var fileContents = Convert.FromBase64String(base64);

            return File(fileContents, contentType, fileName);
        }

        /// <summary>
        /// Age in whole years on today's server date.
        /// </summary>
        [NonAction]
        private int CalculateAge(DateTime dob)
        {
            DateTime today = DateTime.Today;
            int age = today.Year - dob.Year;
            // Subtracts one when this year's birthday is still ahead. Example: born in March,
            // today in January 30 years later, the year difference is 30 but the result is 29.
            if (dob > today.AddYears(-age)) age--;
            return age;
        }

        /// <summary>
        /// Removes the "Size:" label, so "Size: L" becomes "L". Empty or blank text becomes "".
        /// </summary>
        [NonAction]
        private string formatSizeText(string phrase)
        {
            if (string.IsNullOrWhiteSpace(phrase))
                return "";
            return phrase.Replace("Size:", "").Trim();

        }

        /// <summary>
        /// Removes the "Payments." prefix from a system name, so "Payments.BankTransfer" becomes
        /// "BankTransfer".
        /// </summary>
        [NonAction]
        private string formatPaymentMethodText(string phrase)
        {
            if (string.IsNullOrWhiteSpace(phrase))
                return "";
            return phrase.Replace("Payments.", "").Trim();
        }

        /// <summary>
        /// Removes the "Registered," entry from a comma-separated role list, so "Registered,Vip"
        /// becomes "Vip". A single role, or a list where Registered is last, comes back unchanged.
        /// </summary>
        [NonAction]
        private string FormatMemberRoles(string roles)
        {
            if (string.IsNullOrWhiteSpace(roles))
                return "";
            if (!roles.Contains(","))
                return roles;

            if (roles.ToLower().Contains("registered"))
            {
                return roles.Replace("Registered,", "").Trim();
            }
           
            return roles;

        }

     

        #endregion


    }
}
