using System;

namespace Albelio.Core.Domain.Logging
{
    /// <summary>
    /// Represents a record of the history of updates
    /// </summary>
    public partial class UpdateHistoryLog : BaseEntity
    {
        public DateTime CreatedOn { get; set; }
    }
}
