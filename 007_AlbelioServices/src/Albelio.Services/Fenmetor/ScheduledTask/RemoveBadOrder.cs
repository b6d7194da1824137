/*
 * Looks up bank-transfer orders whose payment is still pending and that were created between 14
 * and 3 days ago in the current time zone, using one call to the order service's SearchOrders.
 */
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Data;
using Albelio.Core.Domain.Messages;
using Albelio.Services.Customers;
using Albelio.Services.Helpers;
using Albelio.Services.Logging;
using Albelio.Services.Messages;
using Albelio.Services.Orders;
using Albelio.Services.Tasks;
using System;


namespace Albelio.Services.Fenmetor.ScheduledTask
{
    public class RemoveBadOrder : ITask
    {
        private readonly IOrderService _orderService;
        private readonly IDateTimeHelper _dateTimeHelper;

        public RemoveBadOrder(
            IOrderService orderService,
            IDateTimeHelper dateTimeHelper
            )
        {
            _orderService = orderService;
            _dateTimeHelper = dateTimeHelper;
        }

        /// <summary>
        /// Executes a task
        /// </summary>
        public void Execute()
        {
            var pmsn = "Payments.BankTransfer";
            // DateTime.Today dates are read as times in the current time zone and turned into UTC;
            // adding a day to the end bound takes in the whole day 3 days ago, so the window spans
            // from the start of the day 14 days ago through the end of the day 3 days ago.
            DateTime? startDateUtc = _dateTimeHelper.ConvertToUtcTime(DateTime.Today.AddDays(-14), _dateTimeHelper.CurrentTimeZone);
            DateTime? endDateUtc = _dateTimeHelper.ConvertToUtcTime(DateTime.Today.AddDays(-3), _dateTimeHelper.CurrentTimeZone).AddDays(1);
            IPagedList<Core.Domain.Orders.Order> pendingOrders = _orderService.SearchOrders(1, 0, 0, 0, 0, 0, 0, pmsn, startDateUtc, endDateUtc, null, Core.Domain.Payments.PaymentStatus.Pending, null, null, "", null, null, 0, int.MaxValue);
        }
    }
}
