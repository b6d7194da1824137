/*
 * Sends a payment reminder for each bank-transfer order created on one UTC day a set number of
 * days back, chosen by the setting fenmetor.PaymentReminder.day. Matching rows are read straight
 * from the database through BestellingDataContext, then each is loaded again through the order
 * service as a domain Order, which is what goes to SendPaymentReminder.
 */
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Services.Customers;
using Albelio.Services.Helpers;
using Albelio.Services.Logging;
using Albelio.Services.Messages;
using Albelio.Services.Orders;
using Albelio.Services.Payments;
using Albelio.Services.Tasks;
using System;
using System.Linq;
using System.Linq.Expressions;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Caching;
using Albelio.Services.Common;
using System.Data.Linq;
using Albelio.Services.Fenmetor.Orders;
using Albelio.Services.Stores;
using Albelio.Services.Configuration;

namespace Albelio.Services.Fenmetor.ScheduledTask
{
    public class PaymentReminder : ITask
    {
        private readonly IOrderService _orderService;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly ISettingService _settingService;

        public PaymentReminder(IOrderService orderService,
							   IWorkflowMessageService workflowMessageService,
							   ISettingService settingService)
        {
            this._orderService = orderService;
            this._workflowMessageService = workflowMessageService;
            this._settingService = settingService;
        }

        /// <summary>
        /// Executes a task
        /// </summary>
        public void Execute()
        {
            string pmsn = "Payments.BankTransfer";
            // The setting is added to the current UTC time as days, so the default -1 means
            // yesterday: a run at any time of a UTC day picks orders created on the previous UTC
            // day.
            int daysvalue = _settingService.GetSettingByKey<int>("fenmetor.PaymentReminder.day", -1);
            DateTime? startDateValue = DateTime.UtcNow.AddDays(daysvalue);

            DataSettingsManager dataSettingsManager = new DataSettingsManager();
            DataSettings dataSettings = dataSettingsManager.LoadSettings();

            using (BestellingDataContext db = new BestellingDataContext(dataSettings.DataConnectionString))
            {
                // Only orders whose UTC creation date equals that one day match, so an order is
                // picked up only on a single day; it must also have ConfirmPayment 0, payment
                // Pending and an order status other than Complete.
                var query = from p in db.Orders where p.CreatedOnUtc.Date == startDateValue.Value.Date && p.ConfirmPayment == 0 && p.PaymentStatusId == (int)PaymentStatus.Pending && p.OrderStatusId != (int)OrderStatus.Complete && p.PaymentMethodSystemName == pmsn select p;
                if (query != null)
                {
                    foreach(Albelio.Services.Fenmetor.Orders.Order m in query)
                    {
                        Albelio.Core.Domain.Orders.Order o = _orderService.GetOrderById(m.Id);
                        _workflowMessageService.SendPaymentReminder(o, 1);
                    }
                }
            }
        }
    }
}
