/*
 * A scheduled task that keeps the queued email service passed to its constructor, and whose
 * Execute returns without doing any work.
 */
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Data;
using Albelio.Core.Domain.Shipping;
using Albelio.Services.Customers;
using Albelio.Services.Media;
using Albelio.Services.Messages;
using Albelio.Services.Tasks;


namespace Albelio.Services.Fenmetor.ScheduledTask
{
    public class GeneralCleanUp : ITask
    {
        private readonly IQueuedEmailService _queuedEmailService;

        /// <summary>
        /// The service arrives through constructor injection and is held in a read-only field.
        /// </summary>
        public GeneralCleanUp(IQueuedEmailService queuedEmailService)
        {
            _queuedEmailService = queuedEmailService;
        }

        /// <summary>
        /// Executes a task
        /// </summary>
        public void Execute()
        {
        }
    }
}
