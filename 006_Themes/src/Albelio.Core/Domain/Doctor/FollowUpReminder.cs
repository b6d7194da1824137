/*
 * Records a follow-up reminder for one consultation and one specialist, with its due time and
 * whether it has been sent.
 */
using System;

namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// Represents a follow-up reminder of a consultation
    /// </summary>
    public partial class FollowUpReminder : BaseEntity
    {
        public int ConsultationId { get; set; }

        public virtual Consultation Consultation { get; set; }

        public int OnlineNutritionistId { get; set; }

        /// <summary>
        /// ReminderDateUtc and CreatedOnUtc are separate values, so the due time does not depend on
        /// when the record was created.
        /// </summary>
        public DateTime ReminderDateUtc { get; set; }

        public bool ReminderSent { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }
}
