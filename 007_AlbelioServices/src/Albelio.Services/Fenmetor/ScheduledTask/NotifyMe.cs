/*
 * A scheduled task that passes each run to the back-in-stock subscription service, which sends the
 * notify-me messages; the task holds no state apart from that service.
 */
using Albelio.Core;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Services.Tasks;


namespace Albelio.Services.Fenmetor.ScheduledTask
{
    public class NotifyMe : ITask
    {
        private readonly IBackInStockSubscriptionService _backInStockSubscriptionService;

        public NotifyMe(IBackInStockSubscriptionService backInStockSubscriptionService)
        {
            _backInStockSubscriptionService = backInStockSubscriptionService;
        }

        /// <summary>
        /// Executes a task
        /// </summary>
        public void Execute()
        {
            _backInStockSubscriptionService.SendNotifyMe();
        }
    }
}
