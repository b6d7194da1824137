/*
 * Builds the text of an iCalendar meeting request for one consultation appointment: a single event
 * with a display reminder 15 minutes before the start. BuildICSFile reads the appointment's local
 * date and hour and converts it to UTC with the date-time helper. It then adds the duration of the
 * chosen consultation type to get the end time. The summary, location and description come from
 * localized resource templates, filled in with the owner-name setting, the store URL, the
 * nutritionist's name and the consultation type's title.
 */
using System;
using System.Text;
using Albelio.Core;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Stores;
using Albelio.Services.Configuration;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;

namespace Albelio.Services.Common
{
    public class IcsFileService : IIcsFileService
    {
        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly ILocalizationService _localizationService;
        private readonly ISettingService _settingService;

        public IcsFileService(IDateTimeHelper dateTimeHelper, ILocalizationService localizationService, ISettingService settingService)
        {
            _dateTimeHelper = dateTimeHelper;
            _localizationService = localizationService;
            _settingService = settingService;
        }

        public string BuildICSFile(Consultation consultation, Store store)
        {
            var utcNow = DateTime.UtcNow;
            // This needs the helper to return a value, because reading Value on an empty nullable
            // throws InvalidOperationException.
            var appointmentDataAndHourLocal = CommonHelper.GetAppointmentDateAndHour(consultation).Value;

            // The appointment time is treated as local time and converted to UTC, so that DTSTART
            // can be written with the trailing Z marker.
            var beginMeeting = _dateTimeHelper.ConvertToUtcTime( appointmentDataAndHourLocal, DateTimeKind.Local);
            // Duration is counted in minutes, so a start of 09:00 UTC with a duration of 45 gives
            // an end of 09:45 UTC.
            var endMeeting = beginMeeting.AddMinutes(consultation.ChosenDoctorConsultationType.Duration);

            var calendarBuilder = new StringBuilder();

            calendarBuilder.AppendLine("BEGIN:VCALENDAR");
            calendarBuilder.AppendLine("PRODID:-//Schedule a Meeting");
            calendarBuilder.AppendLine("VERSION:2.0");
            calendarBuilder.AppendLine("METHOD:REQUEST");
            calendarBuilder.AppendLine("CALSCALE:GREGORIAN");
            calendarBuilder.AppendLine("BEGIN:VEVENT");
            // A new GUID is made on every call, so calendar clients see each generated file as a
            // separate event rather than an update to an earlier one.
            calendarBuilder.AppendLine("UID:" + Guid.NewGuid().ToString());
            calendarBuilder.AppendLine("SEQUENCE:0");
            calendarBuilder.AppendLine("CLASS:PUBLIC");
            calendarBuilder.AppendLine("PRIORITY:5");

            calendarBuilder.Append("DTSTAMP:");
            // T and Z are not custom format specifiers, so they are copied literally, as in
            // T093000Z; all four timestamps use this basic UTC form.
            calendarBuilder.AppendLine(utcNow.ToString("yyyyMMddTHHmmssZ"));
            calendarBuilder.Append("CREATED:");
            calendarBuilder.AppendLine(utcNow.ToString("yyyyMMddTHHmmssZ"));
            calendarBuilder.Append("DTSTART:");
            calendarBuilder.AppendLine(beginMeeting.ToString("yyyyMMddTHHmmssZ"));
            calendarBuilder.Append("DTEND:");
            calendarBuilder.AppendLine(endMeeting.ToString("yyyyMMddTHHmmssZ"));

            calendarBuilder.Append("SUMMARY:");
            // The {0} placeholder in the summary template receives the owner name stored under the
            // general settings key.
            calendarBuilder.AppendLine(string.Format(_localizationService.GetResource("customer.newconsultation.appointment.summary"), _settingService.GetSettingByKey<string>("generalsettings.owner.name")));
            calendarBuilder.Append("LOCATION:");
            calendarBuilder.AppendLine(string.Format(_localizationService.GetResource("customer.newconsultation.appointment.location"), store.Url));

            calendarBuilder.Append("DESCRIPTION:");
            // The same localized description text is written twice, here as plain text and below
            // as the HTML alternate description.
            calendarBuilder.AppendFormat(string.Format(_localizationService.GetResource("customer.newconsultation.appointment.description"), consultation.OnlineNutritionist.FullName, consultation.ChosenDoctorConsultationType.Title));
            calendarBuilder.AppendLine();

            calendarBuilder.Append("X-ALT-DESC;FMTTYPE=text/html:");
            calendarBuilder.AppendFormat(string.Format(_localizationService.GetResource("customer.newconsultation.appointment.description"), consultation.OnlineNutritionist.FullName, consultation.ChosenDoctorConsultationType.Title));
            calendarBuilder.AppendLine();

            calendarBuilder.AppendLine("BEGIN:VALARM");
            // A negative duration places the display reminder 15 minutes before DTSTART.
            calendarBuilder.AppendLine("TRIGGER:-PT15M");
            calendarBuilder.AppendLine("ACTION:DISPLAY");
            calendarBuilder.AppendLine("DESCRIPTION:Reminder");
            calendarBuilder.AppendLine("END:VALARM");
            calendarBuilder.AppendLine("END:VEVENT");
            calendarBuilder.AppendLine("END:VCALENDAR");

            return calendarBuilder.ToString();
        }
    }
}
