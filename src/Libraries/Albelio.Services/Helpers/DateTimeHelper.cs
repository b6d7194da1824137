/*
 * Converts between UTC and one settable time zone, CurrentTimeZone, which starts as the machine's
 * local zone.
 */
using System;

namespace Albelio.Services.Helpers
{
    /// <summary>
    /// Date and time helper: the program's time zone is the machine's
    /// </summary>
    public partial class DateTimeHelper : IDateTimeHelper
    {
        public virtual TimeZoneInfo CurrentTimeZone { get; set; } = TimeZoneInfo.Local;

        public virtual DateTime ConvertToUserTime(DateTime dt)
        {
            // Uses the value's own Kind, so only a Utc value is shifted; Local and Unspecified
            // values come back unchanged.
            return ConvertToUserTime(dt, dt.Kind);
        }

        public virtual DateTime ConvertToUserTime(DateTime dt, DateTimeKind sourceDateTimeKind)
        {
            dt = DateTime.SpecifyKind(dt, sourceDateTimeKind);
            // For example, 12:00 UTC with a zone at UTC+2 gives 14:00.
            return sourceDateTimeKind == DateTimeKind.Utc ? TimeZoneInfo.ConvertTimeFromUtc(dt, CurrentTimeZone) : dt;
        }

        public virtual DateTime ConvertToUtcTime(DateTime dt, DateTimeKind sourceDateTimeKind)
        {
            dt = DateTime.SpecifyKind(dt, sourceDateTimeKind);
            // A Local-kind value needs CurrentTimeZone to be TimeZoneInfo.Local, otherwise
            // ConvertTimeToUtc throws ArgumentException.
            return sourceDateTimeKind == DateTimeKind.Utc ? dt : TimeZoneInfo.ConvertTimeToUtc(dt, CurrentTimeZone);
        }

        public virtual DateTime ConvertToUtcTime(DateTime dt, TimeZoneInfo sourceTimeZone)
        {
            // Forcing Unspecified lets any zone be given whatever the value's Kind; 14:00 read in
            // a UTC+2 zone gives 12:00.
            return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(dt, DateTimeKind.Unspecified), sourceTimeZone);
        }
    }
}
