using System;

namespace Albelio.Services.Helpers
{
    /// <summary>
    /// Date and time helper
    /// </summary>
    public partial interface IDateTimeHelper
    {
        /// <summary>
        /// Gets or sets the time zone the dates are shown in
        /// </summary>
        TimeZoneInfo CurrentTimeZone { get; set; }

        /// <summary>
        /// Converts a date and time of its own kind to the user's time
        /// </summary>
        DateTime ConvertToUserTime(DateTime dt);

        DateTime ConvertToUserTime(DateTime dt, DateTimeKind sourceDateTimeKind);

        DateTime ConvertToUtcTime(DateTime dt, DateTimeKind sourceDateTimeKind);

        DateTime ConvertToUtcTime(DateTime dt, TimeZoneInfo sourceTimeZone);
    }
}
