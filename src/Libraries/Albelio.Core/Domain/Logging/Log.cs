using System;

namespace Albelio.Core.Domain.Logging
{
    /// <summary>
    /// Represents a log record
    /// </summary>
    public partial class Log : BaseEntity
    {
        public int LogLevelId { get; set; }

        public LogLevel LogLevel { get => (LogLevel)LogLevelId; set => LogLevelId = (int)value; }

        public string ShortMessage { get; set; }

        public string FullMessage { get; set; }

        public int? CustomerId { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }
}
