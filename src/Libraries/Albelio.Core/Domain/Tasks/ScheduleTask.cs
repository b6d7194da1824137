using System;

namespace Albelio.Core.Domain.Tasks
{
    /// <summary>
    /// Represents a scheduled task: the ITask type it runs, every so many seconds, and when it last ran
    /// </summary>
    public partial class ScheduleTask : BaseEntity
    {
        public string Name { get; set; }

        /// <summary>
        /// The run period (in seconds)
        /// </summary>
        public int Seconds { get; set; }

        /// <summary>
        /// The ITask type (its full name and assembly)
        /// </summary>
        public string Type { get; set; }

        public bool Enabled { get; set; }

        public DateTime? LastStartUtc { get; set; }

        public DateTime? LastEndUtc { get; set; }

        public DateTime? LastSuccessUtc { get; set; }
    }
}
