/*
 * Activity record linking an activity type id and a customer id to a comment and its UTC creation
 * time.
 */
using System;

namespace Albelio.Core.Domain.Logging
{
    /// <summary>
    /// Represents an activity log record
    /// </summary>
    public partial class ActivityLog : BaseEntity
    {
        public int ActivityLogTypeId { get; set; }

        public int CustomerId { get; set; }

        public string Comment { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }
}
