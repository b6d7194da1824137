/*
 * Runs as a scheduled task that sends one reminder for each upcoming consultation once it comes
 * within a configured number of hours of its appointment. It loads every consultation and keeps
 * only those whose appointment is still ahead. It then reads the lead time from the
 * "hours.before.consultation" setting. For each consultation not yet reminded, it sends the
 * notification in the default admin language, then marks the consultation and saves it so that
 * later runs skip it.
 */
using Albelio.Services.Localization;
using Albelio.Services.Messages;
using Albelio.Services.Tasks;
using System;
using Albelio.Services.Doctors;
using Albelio.Services.Configuration;
using Albelio.Services.Helpers;
using Albelio.Core.Domain.Localization;
using System.Linq;

namespace Albelio.Services.Doctors
{
    public class SendConsultationDateReminderTask : ITask
    {
        private readonly IDoctorService _doctorService;
        private readonly ISettingService _settingService;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly LocalizationSettings _localizationSettings;
        private readonly IDateTimeHelper _dateTimeHelper;

        public SendConsultationDateReminderTask(IDoctorService doctorService,
            ISettingService settingService,
            IWorkflowMessageService workflowMessageService,
            LocalizationSettings localizationSettings,
            IDateTimeHelper dateTimeHelper)
        {
            _doctorService = doctorService;
            _settingService = settingService;
            _workflowMessageService = workflowMessageService;
            _localizationSettings = localizationSettings;
            _dateTimeHelper = dateTimeHelper;
        }

        public virtual void Execute()
        {
            var notReportedConsultations = _doctorService.GetAllConsultations()
                .Where(x => x.DoctorAppointment != null && x.DoctorAppointment.AppointmentDate > _dateTimeHelper.ConvertToUserTime(DateTime.Now));
            // int.Parse throws when the stored value is not an integer, which stops the run before
            // any reminder goes out.
            var hoursBeforeConsultation = int.Parse(_settingService.GetSettingByKey<string>("hours.before.consultation"));

            foreach (var consultation in notReportedConsultations)
            {
                if (!consultation.ReminderSent)
                {
                    // Worked example: an appointment at 15:00 with a 24-hour lead time becomes due
                    // from 15:00 the day before.
                    if (consultation.DoctorAppointment.AppointmentDate.AddHours(-hoursBeforeConsultation) <= _dateTimeHelper.ConvertToUserTime(DateTime.Now, DateTimeKind.Local))
                    {
                        _workflowMessageService.SendConsultationDateReminderTaskNotification(consultation, _localizationSettings.DefaultAdminLanguageId);
                        // Setting and saving the flag after sending is what stops the next run
                        // from sending the reminder again.
                        consultation.ReminderSent = true;
                        _doctorService.UpdateConsultation(consultation);
                    }
                }
            }
        }
    }
}
