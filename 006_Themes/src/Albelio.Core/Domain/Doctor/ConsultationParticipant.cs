/*
 * Links a customer, and optionally a specialist, to a consultation as one participant.
 * Consultation.ConsultationParticipants holds these rows for each consultation.
 */
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.OnlineNutritionists;

namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// Represents a participant of a group consultation
    /// </summary>
    public partial class ConsultationParticipant : BaseEntity
    {
        public int ConsultationId { get; set; }

        public virtual Consultation Consultation { get; set; }

        public int CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        public int? OnlineNutritionistId { get; set; }

        public virtual OnlineNutritionist OnlineNutritionist { get; set; }
    }
}
