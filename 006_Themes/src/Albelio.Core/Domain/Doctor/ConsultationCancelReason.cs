using System;

namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// Represents the reason a consultation was cancelled
    /// </summary>
    public partial class ConsultationCancelReason : BaseEntity
    {
        public int ConsultationId { get; set; }

        public string Reason { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }
}
