using System;

namespace Albelio.Services.Helpers
{
    /// <summary>
    /// Date and time helper
    /// </summary>
    public partial class DateTimeHelper : IDateTimeHelper
    {
        public virtual TimeZoneInfo CurrentTimeZone => TimeZoneInfo.Local;

        public virtual DateTime ConvertToUtcTime(DateTime dt, TimeZoneInfo sourceTimeZone)
        {
            if (dt.Kind == DateTimeKind.Utc)
                return dt;
            return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(dt, DateTimeKind.Unspecified), sourceTimeZone);
        }

        public virtual DateTime ConvertToUserTime(DateTime dt, DateTimeKind sourceDateTimeKind)
        {
            dt = DateTime.SpecifyKind(dt, sourceDateTimeKind);
            return sourceDateTimeKind == DateTimeKind.Local ? dt : TimeZoneInfo.ConvertTime(dt, CurrentTimeZone);
        }
    }
}
