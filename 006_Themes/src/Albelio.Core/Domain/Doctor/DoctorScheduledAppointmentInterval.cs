/*
 * Describes one block of a specialist's availability. The block runs from StartHour to EndHour, is
 * split into slots of SlotDuration, and can be tied to a date and a location.
 */
using System;
using Albelio.Core.Domain.OnlineNutritionists;

namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// Represents an interval of a specialist's availability
    /// </summary>
    public partial class DoctorScheduledAppointmentInterval : BaseEntity
    {
        public int? NutritionistId { get; set; }

        /// <summary>
        /// ForDate is nullable, so an interval can exist with no date set.
        /// </summary>
        public DateTime? ForDate { get; set; }

        public TimeSpan StartHour { get; set; }

        public TimeSpan EndHour { get; set; }

        public int SlotDuration { get; set; }

        public bool Busy { get; set; }

        public bool DefaultGenerated { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// LocationId and Location refer to the same location. The id is nullable, so an interval
        /// can have no location.
        /// </summary>
        public int? LocationId { get; set; }

        public virtual Location Location { get; set; }

        public int DisplayOrder { get; set; }
    }
}
