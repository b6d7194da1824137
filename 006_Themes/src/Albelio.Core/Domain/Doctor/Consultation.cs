/*
 * Stores a consultation between a customer and a specialist. It holds an optional appointment, an
 * optional chosen course, the type and status as plain integers, the costs, several flags and the
 * timestamps. Its participant collection is created empty on first read, so callers can add to it
 * without a null check.
 */
using System;
using System.Collections.Generic;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.OnlineNutritionists;

namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// Represents a consultation of a patient with a specialist
    /// </summary>
    public partial class Consultation : BaseEntity
    {
        public int CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        public int OnlineNutritionistId { get; set; }

        public virtual OnlineNutritionist OnlineNutritionist { get; set; }

        /// <summary>
        /// Null when the consultation has no appointment, and GetAppointmentDateAndHour then
        /// returns null.
        /// </summary>
        public int? DoctorAppointmentId { get; set; }

        public virtual DoctorAppointment DoctorAppointment { get; set; }

        public int? ChosenDoctorConsultationTypeId { get; set; }

        public virtual OnlineNutritionistTreatmentCourse ChosenDoctorConsultationType { get; set; }

        public int ConsultationType { get; set; }

        /// <summary>
        /// Stored as an int, so ConsultationAppointmentStatus constants, which are
        /// ConsultationStatus members cast to int, compare with it directly.
        /// </summary>
        public int ConsultationStatus { get; set; }

        public string ConsultationReason { get; set; }

        public bool IsPaidByCustomer { get; set; }

        public decimal InitialCost { get; set; }

        public decimal FinalCost { get; set; }

        public bool RequireClinicVisit { get; set; }

        public bool IsGroupConsultation { get; set; }

        public bool IsSpecialistsBoard { get; set; }

        public bool ReminderSent { get; set; }

        public bool Deleted { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime CreatedOnUtc { get; set; }

        public DateTime? UpdatedOnUtc { get; set; }

        public DateTime? CancelledOnUtc { get; set; }

        private ICollection<ConsultationParticipant> _consultationParticipants;
        public virtual ICollection<ConsultationParticipant> ConsultationParticipants
        {
            // Creates and keeps an empty list when none is assigned, even after null is set, so
            // this property never returns null.
            get { return _consultationParticipants ?? (_consultationParticipants = new List<ConsultationParticipant>()); }
            set { _consultationParticipants = value; }
        }
    }
}
