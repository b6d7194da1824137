/*
 * Cancels stale bank-transfer orders whose payment was never confirmed. Execute reads a day window
 * from settings and queries the orders table directly through a LINQ data context for candidates.
 * It then reloads each one through the order service and passes it to the order processing service
 * to cancel, so cancellation goes through that service rather than through the raw row.
 */
using System;
using System.Linq;
using Albelio.Core;
using Albelio.Services.Catalog;
using Albelio.Services.Directory;
using Albelio.Services.ExportImport;
using Albelio.Services.Messages;
using Albelio.Services.Orders;
using Albelio.Services.Tasks;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Services.Common;
using Albelio.Services.Configuration;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Messages;
using Albelio.Services.Fenmetor.Orders;
using Albelio.Core.Data;

namespace Albelio.Services.Fenmetor.ScheduledTask
{
    public class CancelBadOrder : ITask
    {
        private readonly IOrderService _orderService;
        private readonly IWorkflowMessageService _workflowMessageService;        
        private readonly IOrderProcessingService _orderProcessingService;        
        private readonly ISettingService _settingService;

        public CancelBadOrder(IOrderService orderService, 
            IWorkflowMessageService workflowMessageService,            
            IOrderProcessingService orderProcessingService,
            ISettingService settingService)
        {
            this._orderService = orderService;
            this._workflowMessageService = workflowMessageService;            
            this._orderProcessingService = orderProcessingService;
            this._settingService = settingService;
        }
        
        public void Execute()
        {
            var pmBankTransfer = "Payments.BankTransfer";

            // Both offsets are read for store 0 and default to -14 and -2. With the defaults, a
            // run at noon UTC on the 20th covers orders created from noon on the 6th through noon
            // on the 18th, so orders younger than two days are left alone. A startday later than
            // endday gives an empty window.
            int dStart = _settingService.GetSettingByKey<int>("fenmetor.CancelBadOrder.startday", -14, storeId: 0);
            int dEnd = _settingService.GetSettingByKey<int>("fenmetor.CancelBadOrder.endday", -2, storeId: 0);
            DateTime? startDateValue = (System.DateTime.UtcNow.AddDays(dStart));
            DateTime? endDateValue = (System.DateTime.UtcNow.AddDays(dEnd));

            // get all pending orders which have payment method bank transfer
            // confirm_payment = 0 ; belum dilakukan konfirmasi pembayaran otomatis oleh Sistem
            string connString = new DataSettingsManager().LoadSettings().DataConnectionString;

            using (BestellingDataContext eManager = new BestellingDataContext(connString))
            {
                // The filter is translated to SQL and runs in the database: orders still pending
                // payment, not yet auto-confirmed and not already complete or cancelled.
                var orders = eManager.Orders.Where(p => p.CreatedOnUtc >= startDateValue
                                                     && p.CreatedOnUtc <= endDateValue
                                                     && p.ConfirmPayment == 0
                                                     && p.PaymentStatusId == (int)PaymentStatus.Pending
                                                     && p.OrderStatusId != (int)OrderStatus.Complete
                                                     && p.OrderStatusId != (int)OrderStatus.Cancelled
                                                     && p.PaymentMethodSystemName == pmBankTransfer);  
            
                if (orders != null)
                {
                    foreach (var x in orders)
                    {
                        // Each row is reloaded by id so that CancelOrder receives the order
                        // service's own entity rather than the row from this context.
                        var order = _orderService.GetOrderById(x.Id);
                        _orderProcessingService.CancelOrder(order, true);
                    }
                }
            }

        }
    }
}
