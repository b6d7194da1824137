namespace Albelio.Core.Domain.Logging
{
    /// <summary>
    /// Represents a type of activity log records
    /// </summary>
    public partial class ActivityLogType : BaseEntity
    {
        public string SystemKeyword { get; set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }
    }
}
