/*
 * Records that one practitioner shares a patient with another for a period, optionally linked to
 * an inbox message.
 */
using System;

namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents a patient a specialist shares with another
    /// </summary>
    public partial class SharedPatient : BaseEntity
    {
        /// <summary>
        /// SharedPatientId identifies the patient being shared. The two practitioner ids identify
        /// who shares and who receives.
        /// </summary>
        public int SharedPatientId { get; set; }

        public int SharingPractitionerId { get; set; }

        public int SharedToPractitionerId { get; set; }

        /// <summary>
        /// Both dates are non-nullable, so every share has a fixed start and end.
        /// </summary>
        public DateTime ShareStartDate { get; set; }

        public DateTime ShareEndDate { get; set; }

        public int? SharedMessageInboxId { get; set; }
    }
}
