/*
 * Cancels and deletes orders with stuck payments for one of two payment plugins, chosen by the
 * "fenmetor.CancelInvalidVeritransPayments.type" setting. It finds orders for that payment method
 * created within a configurable window, default 30 to 2 days ago in UTC, whose payment and order
 * status are both Pending. It posts their ids, joined with underscores, to the plugin's
 * CleanInvalidPayments endpoint. It then queries the same window again and deletes the orders from
 * the first batch that are now Cancelled while payment is still Pending. Both queries share one
 * data context, so all deletions go to the database in a single final submit.
 */
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Services.Configuration;
using Albelio.Services.Customers;
using Albelio.Services.Fenmetor.Orders;
using Albelio.Services.Logging;
using Albelio.Services.Messages;
using Albelio.Services.Orders;
using Albelio.Services.Payments;
using Albelio.Services.Tasks;
using System;
using System.Linq;
using System.Net;
using System.Text;


namespace Albelio.Services.Fenmetor.ScheduledTask
{
    public class CancelInvalidVeritransPayments : ITask
    {
        private readonly IOrderService _orderService;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly IOrderProcessingService _orderProcessingService;
        private readonly IPaymentService _paymentService;
        private readonly IStoreContext _storeContext;
        private readonly ISettingService _settingService;

        public CancelInvalidVeritransPayments(IOrderService orderService,
            IWorkflowMessageService workflowMessageService, IOrderProcessingService orderProcessingService,
            IPaymentService paymentService, IStoreContext storeContext, 
            ISettingService settingService)
        {
            this._orderService = orderService;
            this._workflowMessageService = workflowMessageService;
            this._orderProcessingService = orderProcessingService;
            this._paymentService = paymentService;
            _storeContext = storeContext;
            _settingService = settingService;
        }

        /// <summary>
        /// Executes a task
        /// </summary>
        public void Execute()
        {

            // The value is lower-cased, so "vtweb" in any case selects the VT-Web plugin, and any
            // other non-blank value selects the credit-card plugin.
            string veritransType = _settingService.GetSettingByKey<string>("fenmetor.CancelInvalidVeritransPayments.type", "");
            string pmsn = "";
            string cleanApi = "";

            // When the setting is blank or whitespace, cleanApi and pmsn keep their empty starting
            // values.
            if (!System.String.IsNullOrWhiteSpace(veritransType))
            {
                switch (veritransType.ToLower())
                {
                    case "vtweb":
                        // The plugin route is appended straight to the store URL with no separator
                        // added between them.
                        cleanApi = _storeContext.CurrentStore.Url + "Plugins/PaymentVeritransVTWeb/CleanInvalidPayments";
                        pmsn = "Payments.VeritransVTWeb";
                        break;
                    default:
                        cleanApi = _storeContext.CurrentStore.Url + "Plugins/PaymentVeritransCreditCard/CleanInvalidPayments";
                        pmsn = "Payments.VeritransCreditCard";
                        break;
                }
            }
            
            
            // Offsets are in days from now, and negative values reach into the past; with the
            // defaults, a run at noon UTC on day D covers orders created from noon on D-30 to noon
            // on D-2.
            int startday = _settingService.GetSettingByKey<int>("fenmetor.CancelInvalidVeritransPayments.startday", -30);
            int endday = _settingService.GetSettingByKey<int>("fenmetor.CancelInvalidVeritransPayments.endday", -2); 

            // Both bounds are inclusive in the queries below.
            DateTime? startDateValue = DateTime.UtcNow.AddDays(startday);
            DateTime? endDateValue = DateTime.UtcNow.AddDays(endday);
            
            DataSettingsManager dataSettingsManager = new DataSettingsManager();
            DataSettings dataSettings = dataSettingsManager.LoadSettings();
            

            using (BestellingDataContext db = new BestellingDataContext(dataSettings.DataConnectionString))
            {
                // Status enums are compared as their int ids because the order columns store ints.
                var query = from p in db.Orders
                            where
                            p.CreatedOnUtc >= startDateValue && p.CreatedOnUtc <= endDateValue &&
                            p.PaymentMethodSystemName == pmsn && 
                            p.PaymentStatusId == Convert.ToInt32(PaymentStatus.Pending) 
                            && p.OrderStatusId == Convert.ToInt32(OrderStatus.Pending)
                            select p;

                // Only ids are loaded; the list feeds the request body and later limits which
                // orders may be deleted.
                var Ids = query.Select(p => new { Id = p.Id }).ToList();

                if (Ids != null)
                {
                    string combinedIds = String.Empty;

                    // Example: ids 12, 15 and 40 build "_12_15_40".
                    foreach (var x in Ids)
                    {
                        combinedIds += "_" + x.Id.ToString();
                    }

                    if (!string.IsNullOrWhiteSpace(combinedIds)) {
                        if (combinedIds.Length > 0)
                        {
                            // Dropping the first character removes the leading underscore, giving
                            // "12_15_40"; with no ids the string stays empty and is posted that
                            // way.
                            combinedIds = combinedIds.Substring(1);
                        }
                    }

                    //trigger clean invalid veritrans
                    using (WebClient wb = new WebClient())
                    {
                        // The body is sent as the form field "value"; WebClient throws a
                        // WebException on an HTTP error, which ends Execute before anything is
                        // deleted.
                        wb.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                        wb.Encoding = Encoding.UTF8;
                        string response = wb.UploadString(cleanApi, "POST", "value=" + combinedIds);
                    }

                    // Same window and payment method as the first query, but this one matches
                    // orders whose status is now Cancelled while payment is still Pending.
                    var query2 = from p in db.Orders
                                where
                                p.CreatedOnUtc >= startDateValue && p.CreatedOnUtc <= endDateValue &&
                                p.PaymentMethodSystemName == pmsn &&
                                p.PaymentStatusId == Convert.ToInt32(PaymentStatus.Pending)
                                && p.OrderStatusId == Convert.ToInt32(OrderStatus.Cancelled)
                                select p;

                    if (query2 != null)
                    {
                        foreach (Albelio.Services.Fenmetor.Orders.Order o in query2)
                        {
                            // Only orders that were Pending at the first query are deleted, so
                            // orders that were already cancelled before this run stay in place.
                            if (Ids.FirstOrDefault(x => x.Id == o.Id) != null)
                            {
                                if (o.OrderStatusId == Convert.ToInt32(OrderStatus.Cancelled))
                                {
                                    // This only queues the delete; nothing is removed until
                                    // SubmitChanges.
                                    db.Orders.DeleteOnSubmit(o);
                                }
                            }
                        }

                        try
                        {
                            // LINQ to SQL applies all queued deletes in one transaction by
                            // default, so a failure deletes none of them.
                            db.SubmitChanges();
                        }
                        catch (Exception ex)
                        {
                            // The wrapped message carries the full exception text, including its
                            // stack trace.
                            throw new AlbelioException("Scheduler task - Clean Invalid Veritrans Payment: " + ex.ToString());
                        }
                    }
                }
            }
        }
    }
}
