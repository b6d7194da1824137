using System;

namespace Albelio.Services.Helpers
{
    /// <summary>
    /// Date and time helper
    /// </summary>
    public partial interface IDateTimeHelper
    {
        /// <summary>
        /// Gets the time zone of the current user (the store's: this machine's)
        /// </summary>
        TimeZoneInfo CurrentTimeZone { get; }

        DateTime ConvertToUtcTime(DateTime dt, TimeZoneInfo sourceTimeZone);

        DateTime ConvertToUserTime(DateTime dt, DateTimeKind sourceDateTimeKind);
    }
}
