/*
 * Scheduled cleanup that removes old rows from three log tables: update history logs, general logs
 * and activity logs. For each table it reads a month count from settings. A value of zero or less
 * skips that table. Otherwise, rows created before today's date minus that many months are deleted
 * in one call to the repository.
 */
using Albelio.Core.Data;
using Albelio.Core.Domain.Logging;
using Albelio.Services.Configuration;
using Albelio.Services.Helpers;
using Albelio.Services.Tasks;
using System;
using System.Linq;

namespace Albelio.Services.Logging
{
    class DeleteLogsTask : ITask
    {
        private readonly IRepository<UpdateHistoryLog> _updateHistoryLogRepository;
        private readonly IRepository<Log> _logRepository;
        private readonly IRepository<ActivityLog> _activityLogRepository;
        private readonly ISettingService _settingService;
        private readonly IDateTimeHelper _dateTimeHelper;

        // constructor
        public DeleteLogsTask(IRepository<UpdateHistoryLog> updateHistoryLogRepository,
            IRepository<Log> logRepository, 
            IRepository<ActivityLog> activityLogRepository, 
            ISettingService settingService, 
            IDateTimeHelper dateTimeHelper)
        {
            _updateHistoryLogRepository = updateHistoryLogRepository;
            _logRepository = logRepository;
            _activityLogRepository = activityLogRepository;
            _settingService = settingService;
            _dateTimeHelper = dateTimeHelper;
        }

        public void Execute()
        {
            // The cutoff comes from the current time as converted by the date-time helper,
            // truncated to midnight, so every run on the same day uses the same boundary.
            DateTime now = _dateTimeHelper.ConvertToUserTime(DateTime.Now, DateTimeKind.Local);
            DateTime nowDate = now.Date;
            
            int setting = _settingService.GetSettingByKey<int>("DeleteLogsTask.UpdateHistoryLog.DeleteInterval.Months");
            if(setting > 0)
            {
                // With a setting of 6, a run deletes rows created before the same calendar day six
                // months earlier at 00:00. AddMonths moves to the month's last day when that day
                // does not exist. Rows created exactly at the cutoff are kept.
                DateTime dateToDeleteFrom = nowDate.AddMonths(-setting);
                // UpdateHistoryLog is compared on CreatedOn, while the other two tables compare
                // CreatedOnUtc against the same cutoff.
                var itemsToDelete = _updateHistoryLogRepository.Table.Where(x => x.CreatedOn < dateToDeleteFrom);
                // The whole matching query is passed to Delete in one call rather than row by row.
                if (itemsToDelete != null) _updateHistoryLogRepository.Delete(itemsToDelete);
            }

            setting = _settingService.GetSettingByKey<int>("DeleteLogsTask.Log.DeleteInterval.Months");
            if (setting > 0)
            {
                DateTime dateToDeleteFrom = nowDate.AddMonths(-setting);
                var itemsToDelete = _logRepository.Table.Where(x => x.CreatedOnUtc < dateToDeleteFrom);
                if (itemsToDelete != null) _logRepository.Delete(itemsToDelete);
            }

            setting = _settingService.GetSettingByKey<int>("DeleteLogsTask.ActivityLog.DeleteInterval.Months");
            if (setting > 0)
            {
                DateTime dateToDeleteFrom = nowDate.AddMonths(-setting);
                var itemsToDelete = _activityLogRepository.Table.Where(x => x.CreatedOnUtc < dateToDeleteFrom);
                if (itemsToDelete != null) _activityLogRepository.Delete(itemsToDelete);
            }
        }
    }
}
