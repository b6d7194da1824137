/*
 * Stores an appointment in a specialist's calendar: its date, active and confirmed flags, an
 * optional external id, creation data, card and transaction references, the linked consultation
 * and its time intervals.
 */
using System;
using System.Collections.Generic;

namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// Represents an appointment booked in a specialist's calendar
    /// </summary>
    public partial class DoctorAppointment : BaseEntity
    {
        public int NutritionistId { get; set; }

        /// <summary>
        /// GetAppointmentDateAndHour keeps only the date part of this value and adds the earliest
        /// interval's StartHour. For example, a first interval at 14:30 gives that day at 14:30,
        /// and an appointment with no intervals gives midnight.
        /// </summary>
        public DateTime AppointmentDate { get; set; }

        public bool Active { get; set; }

        public bool Confirmed { get; set; }

        public int? ExternalId { get; set; }

        public DateTime CreateDate { get; set; }

        public int CreatedByPersonId { get; set; }

        public string DebitCard { get; set; }

        public string NationalcardUniqueTransactionId { get; set; }

        public string CancardCardNumber { get; set; }

        public virtual Consultation Consultation { get; set; }

        private ICollection<DoctorScheduledAppointmentInterval> _appointmentIntervals;
        public virtual ICollection<DoctorScheduledAppointmentInterval> AppointmentIntervals
        {
            // Never returns null, because an empty list is created and kept on first read.
            get { return _appointmentIntervals ?? (_appointmentIntervals = new List<DoctorScheduledAppointmentInterval>()); }
            set { _appointmentIntervals = value; }
        }
    }
}
