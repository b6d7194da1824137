/*
 * Task that clears the lockout on customer accounts that the customer service reports as due for
 * unlocking. For each such customer it resets the failed login count and the lockout time, saves
 * the customer, then writes an activity log entry with a localized message. The three services
 * arrive through the constructor, and Execute does all of the work.
 */
using Albelio.Core.Domain.Customers;
using Albelio.Services.Customers;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Tasks;

namespace Albelio.Services.Authentication
{
    /// <summary>
    /// Represents a task for unlocking locked customer accounts
    /// </summary>
    class UnlockCustomerAccountsTask : ITask
    {
        private readonly ICustomerService _customerService;
        private readonly ICustomerActivityService _customerActivityService;
        private readonly ILocalizationService _localizationService;

        public UnlockCustomerAccountsTask(ICustomerService customerService,
            ICustomerActivityService customerActivityService,
            ILocalizationService localizationService)
        {
            _customerService = customerService;
            _customerActivityService = customerActivityService;
            _localizationService = localizationService;
        }

        /// <summary>
        /// Executes a task
        /// </summary>
        public void Execute()
        {
            // GetCustomersToUnlock alone decides which customers qualify; an empty result means
            // nothing is updated or logged.
            var customers = _customerService.GetCustomersToUnlock();
            foreach (var customer in customers)
            {
                // Resetting the counter along with the lockout time means later failed logins
                // start counting from zero again.
                customer.FailedLoginCount = 0;
                customer.LockedOutOnUtc = null;
                _customerService.UpdateCustomer(customer);

                // This runs only after UpdateCustomer returns, so an exception there skips this
                // entry and stops the rest of the loop.
                _customerActivityService.InsertActivity("LockedAccount.Unlocked",
                    _localizationService.GetResource("ActivityLog.LockedAccount.Unlocked"),
                    customer.Id,
                    customer.Email);
            }
        }
    }
}
