/*
 * Records ActivityLog rows for a customer, by default the current one, under an activity type
 * found by its system keyword. Nothing is stored, and null is returned, when there is no customer,
 * when the keyword matches no type, or when the type is disabled.
 */
using System;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Logging;

namespace Albelio.Services.Logging
{
    /// <summary>
    /// Customer activity service: an activity is logged when its type (system keyword) is there and enabled
    /// </summary>
    public partial class CustomerActivityService : ICustomerActivityService
    {
        private readonly IRepository<ActivityLog> _activityLogRepository;
        private readonly IRepository<ActivityLogType> _activityLogTypeRepository;
        private readonly IWorkContext _workContext;

        public CustomerActivityService(IRepository<ActivityLog> activityLogRepository,
            IRepository<ActivityLogType> activityLogTypeRepository, IWorkContext workContext)
        {
            this._activityLogRepository = activityLogRepository;
            this._activityLogTypeRepository = activityLogTypeRepository;
            this._workContext = workContext;
        }

        public virtual ActivityLog InsertActivity(string systemKeyword, string comment, params object[] commentParams)
        {
            return InsertActivity(_workContext.CurrentCustomer, systemKeyword, comment, commentParams);
        }

        public virtual ActivityLog InsertActivity(Customer customer, string systemKeyword, string comment, params object[] commentParams)
        {
            // A missing customer, such as no current customer, is not an error: the call just
            // returns null.
            if (customer == null)
                return null;

            // The activity type is looked up again on every call.
            var activityType = _activityLogTypeRepository.Table.FirstOrDefault(t => t.SystemKeyword == systemKeyword);
            if (activityType == null || !activityType.Enabled)
                return null;

            var activity = new ActivityLog
            {
                ActivityLogTypeId = activityType.Id,
                CustomerId = customer.Id,
                Comment = commentParams.Length == 0 ? comment : string.Format(comment, commentParams),
                CreatedOnUtc = DateTime.UtcNow
            };
            _activityLogRepository.Insert(activity);
            return activity;
        }
    }
}
