using System;

namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// Represents a recommendation given in a consultation
    /// </summary>
    public partial class ConsultationRecommendation : BaseEntity
    {
        public int ConsultationId { get; set; }

        public string Recommendation { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }
}
