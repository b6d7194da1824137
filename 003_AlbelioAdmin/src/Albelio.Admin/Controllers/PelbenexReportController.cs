/*
 * Serves admin sales reports as JSON for grid views. AllOrderItemsList reads order-item rows from
 * a report view through its own data context on the configured connection string. It filters them
 * by payment status and creation date, adds customer attributes from the customer service, and
 * blanks shipping and subtotal on repeated rows of one order. BestsellersReportList delegates to
 * the order report service and looks up each product for name, stock, age and revenue. The private
 * helpers format text, age and revenue for those rows, and Excel_Export_Save turns a posted base64
 * payload back into a downloadable file.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using Albelio.Admin.Extensions;
using Albelio.Admin.Models.Fenmetor;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Core.Domain.Shipping;
using Albelio.Core.Domain.Tax;
using Albelio.Services;
using Albelio.Services.Catalog;
using Albelio.Services.Customers;
using Albelio.Services.Directory;
using Albelio.Services.Fenmetor.Reports;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.Orders;
using Albelio.Services.Security;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using Albelio.Web.Framework.Mvc;
using Albelio.Admin.Fenmetor;
using Albelio.Services.Common;
using Albelio.Core.Domain.Customers;
using Albelio.Admin.Models.Fenmetor.Orders;
using Albelio.Web.Framework.Security;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace Albelio.Admin.Controllers
{
    public partial class PelbenexReportController : BaseAdminController
    {
        #region Fields

        private readonly IOrderService _orderService;
        private readonly IOrderReportService _orderReportService;
        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly IPriceFormatter _priceFormatter;
        private readonly ILocalizationService _localizationService;
        private readonly IWorkContext _workContext;
        private readonly ICountryService _countryService;
        private readonly IProductService _productService;
        private readonly IPermissionService _permissionService;
        private readonly ICategoryService _categoryService;
        private readonly IManufacturerService _manufacturerService;
        private readonly ISalesReportServices _salesReportService;
        private readonly ICustomerService _customerService;
        
        #endregion

        #region Constructors

        public PelbenexReportController(IOrderService orderService,
            IOrderReportService orderReportService, IDateTimeHelper dateTimeHelper,
            IPriceFormatter priceFormatter, ILocalizationService localizationService,
            IWorkContext workContext, ICountryService countryService,
            IProductService productService, IPermissionService permissionService, ICategoryService categoryService, 
            IManufacturerService manufacturerService, ISalesReportServices salesReportService, ICustomerService customerService) 
        {
            this._orderService = orderService;
            this._orderReportService = orderReportService;
            this._dateTimeHelper = dateTimeHelper;
            this._priceFormatter = priceFormatter;
            this._localizationService = localizationService;
            this._workContext = workContext;
            this._countryService = countryService;
            this._productService = productService;
            this._permissionService = permissionService;
            this._categoryService = categoryService;
            this._manufacturerService = manufacturerService;
            this._salesReportService = salesReportService;
            this._customerService = customerService;
        }

        #endregion

        #region Report
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// The Paid entry is preselected only if an item's display text equals the enum member's
        /// name.
        /// </summary>
        public ActionResult AllOrderItems()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.OrderCountryReport))
                return AccessDeniedView();

            var model = new ReportViewModels();
            //paymentstatus
            model.AvailablePaymentStatuses = PaymentStatus.Paid.ToSelectList(false).ToList();
            var item = model.AvailablePaymentStatuses.FirstOrDefault(x => x.Text == PaymentStatus.Paid.ToString());
            if (item != null)
                item.Selected = true;
            return View(model);
        }

        /// <summary>
        /// OutputCache with VaryByParam "*" caches the response for each distinct parameter
        /// combination for 300 seconds, so changes within that window may not appear until the
        /// entry expires.
        /// </summary>
        [HttpPost]
        [OutputCache(Duration = 300, VaryByParam = "*")]
        [ValidateAntiForgeryToken]
        public ActionResult AllOrderItemsList(DataSourceRequest command, DateTime? StartDate, DateTime? EndDate, int? PaymentStatusId = 0
            ,int billingCountryId = 0, int pageIndex=0, int pageSize=int.MaxValue)
        {
            // Without StartDate the lower bound falls back to this fixed date. Without EndDate the
            // upper bound is midnight at the start of the user's current day, so items created
            // later that day fall outside the inclusive range.
            var _dateDefaultStart = new DateTime(2017, 1, 1);
            DateTime begindatum; DateTime einddatum;
            var userNow = _dateTimeHelper.ConvertToUserTime(DateTime.Now);
            var currentTimeZone = _dateTimeHelper.CurrentTimeZone;
            if (StartDate.HasValue)
                begindatum = StartDate.Value;
            else
            {
                begindatum = _dateDefaultStart;
            }


            if (EndDate.HasValue)
                einddatum = EndDate.Value;
            else
                einddatum = new DateTime(userNow.Year, userNow.Month, userNow.Day);

            //paymentstatus
            var paymentStatusId = PaymentStatusId > 0 ? PaymentStatusId : (int)PaymentStatus.Paid;
            // The connection string is read from data settings on each request, and the context is
            // disposed when the using block ends, so every row must be materialized inside it.
            var dfConnStr = new DataSettingsManager().LoadSettings().DataConnectionString;

            using (var db = new OrderItemsRptDataContext(dfConnStr))
            {
                // paymentStatusId falls back to Paid's value when PaymentStatusId is null, 0 or
                // negative; a null compares as not greater than zero. The duplicate-order check
                // below relies on rows of one order ending up next to each other after this sort.
                var orderitems = db.vwOrderItems
                    .Where(w => w.PaymentStatusId == paymentStatusId)
                    .Where(w => w.CreatedOnUtc >= begindatum && w.CreatedOnUtc <= einddatum)
                    .OrderBy(o => o.Username)
                    .ThenByDescending(o => o.CreatedOnUtc)
                    .ToList();

                //********MembersName
                var customerIds = orderitems.Select(c => c.CustomerId).ToArray();
                // Customers for all rows are loaded in one call and matched per row below; the id
                // array repeats a customer once per order item.
                var customers = _customerService.GetCustomersByIds(customerIds);

                // Select is lazy: this mapping runs when ToList is called below, still inside the
                // using block.
                var Records = orderitems.Select(x =>
                {
                    // Subtotal is unit price times quantity, e.g. 25 × 2 = 50. ItemProfit
                    // subtracts the whole order discount and the product cost from the line price,
                    // e.g. 80 - 10 - 30 = 40.
                    var model = new AllOrderItemsListModel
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
                        ItemProfit = x.PriceInclTax - x.OrderSubTotalDiscountInclTax - x.ProductCost,
                        PaymentMethod = formatPaymentMethodText(x.PaymentMethodSystemName),
                        ShippingCost = x.OrderShippingInclTax,

                    };
                    // The percentage is taken against the order subtotal: a discount of 10 on a
                    // subtotal of 50 gives 20.
                    if(x.OrderSubTotalDiscountInclTax > 0)
                        model.DiscountPercentage = x.OrderSubTotalDiscountInclTax / x.OrderSubtotalInclTax  * 100;
                    else
                        model.DiscountPercentage = 0;


                        // Without a matching customer, name, gender, location, Dob and Age are
                        // left unset.
                        var customer = customers.FirstOrDefault(v => v.Id == model.CustomerId);
                    if (customer != null)
                    {
                        model.CustomerName = string.Format("{0} {1}", customer.GetAttribute<string>(SystemCustomerAttributeNames.FirstName),
                            customer.GetAttribute<string>(SystemCustomerAttributeNames.LastName));
                        model.Gender = customer.GetAttribute<string>(SystemCustomerAttributeNames.Gender);
                        model.Location = customer.GetAttribute<string>(SystemCustomerAttributeNames.City);

                        var dob = customer.GetAttribute<DateTime?>(SystemCustomerAttributeNames.DateOfBirth);
                        if (dob != null)
                        {
                            model.Dob = string.Format("{0:dd/MM/yyyy}", dob.Value);
                            model.Age = CalculateAge(dob.Value);
                        }
                        else
                        {
                            // With no stored birth date, a fixed date is shown and Age is 0.
                            model.Dob = string.Format("{0:dd/MM/yyyy}", new DateTime(1900, 1, 1));
                            model.Age = 0;
                        }
                    }

                    return model;
                });

                var reportLines = Records.ToList();
                // Only the first of consecutive rows with the same OrderId keeps ShippingCost and
                // Subtotal, and later ones are zeroed, so summing these columns counts the order's
                // shipping once. Rows of one order that are not adjacent each keep their values.
                for (int i = 0; i < reportLines.Count(); i++)
                {
                    if (i > 0)
                    {
                        if (reportLines[i].OrderId == reportLines[i - 1].OrderId)
                        {
                            reportLines[i].ShippingCost = 0;
                            reportLines[i].Subtotal = 0;
                        }
                    }
                }

                var gridModel = new DataSourceResult
                {
                    Data = reportLines,
                };


                return Json(gridModel);
            }
        }

        /// <summary>
        /// Decodes the posted base64 and returns it as a file with the given content type and name;
        /// input that is not valid base64 makes Convert.FromBase64String throw FormatException.
        /// </summary>
        [HttpPost]
        public ActionResult Excel_Export_Save(string contentType, string base64, string fileName)
        {
            var fileContents = Convert.FromBase64String(base64);

            return File(fileContents, contentType, fileName);
        }

        /// <summary>
        /// Takes the difference in years, then subtracts one if this year's birthday is still
        /// ahead; a difference of 30 becomes 29 when the birthday falls later in the year than
        /// today.
        /// </summary>
        [NonAction]
        private int CalculateAge(DateTime dob)
        {
            DateTime today = DateTime.Today;
            int age = today.Year - dob.Year;
            if (dob > today.AddYears(-age))
                age--;
            return age;
        }

        [NonAction]
        private string formatSizeText(string phrase)
        {
            // Removes every "Size:" label and trims, so "Size: M" becomes "M"; null or blank input
            // gives an empty string.
            if (string.IsNullOrWhiteSpace(phrase))
                return "";
            return phrase.Replace("Size:", "").Trim();
        }

        [NonAction]
        private string formatPaymentMethodText(string phrase)
        {
            // Removes every "Payments." occurrence and trims, so "Payments.X" becomes "X"; null or
            // blank input gives an empty string.
            if (string.IsNullOrWhiteSpace(phrase))
                return "";

            return phrase.Replace("Payments.", "").Trim();
        }

        [NonAction]
        private string FormatMemberRoles(string roles)
        {
            // A single role passes through unchanged. In a comma list that contains "registered"
            // in any case, only the exact text "Registered," is removed: "Registered,Vendors"
            // gives "Vendors", while "Vendors,Registered" is returned as is.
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

        //report best seller products
        public ActionResult BestSellerProducts()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.OrderCountryReport))
                return AccessDeniedView();

            var model = new ReportViewModels();
            return View(model);
        }

        [HttpPost]
        [OutputCache(Duration = 300, VaryByParam = "*")]
        [ValidateAntiForgeryToken]
        public ActionResult BestsellersReportList(DataSourceRequest command, DateTime? StartDate, DateTime? EndDate, int? PaymentStatusId = 0
            )
        {
            // An invalid model state returns null, and missing ManageOrders permission or a vendor
            // user returns empty content rather than the access-denied view used elsewhere.
            if (!ModelState.IsValid)
                return null;

            if (!_permissionService.Authorize(StandardPermissionProvider.ManageOrders))
                return Content("");

            if (_workContext.CurrentVendor != null)
                return Content("");

            //order statuses
            var orderStatus = (OrderStatus?)null;
            //payment statuses
            var paymentStatus = (PaymentStatus?)PaymentStatus.Paid;
            //shipping statuses
            var shippingStatus = (ShippingStatus?)null;


            DateTime? startDateValue = null;
            DateTime? endDateValue = null;

            // The report receives null dates and the Paid status; the posted StartDate, EndDate
            // and PaymentStatusId are not passed on. command.Page - 1 turns the grid's one-based
            // page into the zero-based page index.
            var bestsellers = _orderReportService.BestSellersReport(0,
                0, 0, 0, startDateValue, endDateValue,
                orderStatus, paymentStatus, shippingStatus,
                0, 1, command.Page - 1, command.PageSize, true);

            var now = DateTime.Now;
            var gridModel = new DataSourceResult
            {
                Data = bestsellers.Select(x =>
                {
                    var m = new BestsellersReportLineModel()
                    {
                        ProductId = x.ProductId,
                        QtySold = x.TotalQuantity
                    };
                    // Each line does its own product lookup; a missing product leaves name, SKU,
                    // dates, stock and revenue unset.
                    var product = _productService.GetProductById(x.ProductId);
                    if (product != null)
                    {
                        m.ProductName = product.Name;
                        m.SKU = product.Sku;
                        m.CreatedDate = _dateTimeHelper.ConvertToUserTime(product.CreatedOnUtc);
                        // Age is the number of whole days between the product's creation time,
                        // converted to user time, and the server's current local time.
                        m.Age = (now - _dateTimeHelper.ConvertToUserTime(product.CreatedOnUtc)).Days;
                        m.Stock = product.StockQuantity;
                        m.Revenue = _priceFormatter.FormatPrice(CalculateRevenue(x.TotalQuantity, x.TotalAmount, product.ProductCost), true, false);
                    }

                    return m;
                }),
                Total = bestsellers.TotalCount
            };
            return Json(gridModel);
        }

        [NonAction]
        private decimal CalculateRevenue(int qtySold, decimal totalAmount, decimal productCost)
        {
            // Subtracts unit cost times quantity from the total amount: 100 - 20 × 3 = 40; a
            // product cost of 0 returns the full amount.
            return (totalAmount - (productCost  * qtySold));
        }

        #endregion

    }
}
