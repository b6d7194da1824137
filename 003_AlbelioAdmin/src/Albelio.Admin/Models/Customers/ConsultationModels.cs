using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Customers
{
    /// <summary>
    /// Represents a model for the consultation
    /// </summary>
    public partial class ConsultationModel : BaseAlbelioEntityModel
    {
        #region Properties

        /// <summary>
        /// Gets or sets the customer id
        /// </summary>
        public int CustomerId { get; set; }

        /// <summary>
        /// Gets or sets the flag for an anonymized customer
        /// </summary>
        public bool IsCustomerAnonymized { get; set; }

        /// <summary>
        /// Gets or sets the online nutritionist id
        /// </summary>
        public int OnlineNutritionistId { get; set; }

        /// <summary>
        /// Gets or sets the doctor appointment id
        /// </summary>
        public int? DoctorAppointmentId { get; set; }

        /// <summary>
        /// Gets or sets the initial cost
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.InitialCost")]
        public decimal InitialCost { get; set; }

        /// <summary>
        /// Gets or sets the final cost
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.FinalCost")]
        public decimal FinalCost { get; set; }

        /// <summary>
        /// Gets or sets the voucher code
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.VoucherCode")]
        public string VoucherCode { get; set; }

        /// <summary>
        /// Gets or sets the discount value
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.DiscountValue")]
        public decimal DiscountValue { get; set; }

        /// <summary>
        /// Gets or sets the discount percentage
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.DiscountPercentage")]
        public decimal DiscountPercentage { get; set; }

        /// <summary>
        /// Gets or sets the date of the consultation
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.StartDate")]
        public string StartDate { get; set; }
        
        /// <summary>
        /// Gets or sets the end time of the consultation
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.EndTime")]
        public string EndTime { get; set; }

        /// <summary>
        /// Gets or sets the type of the consultation
        /// </summary>
        public int ConsultationTypeId { get; set; }

        /// <summary>
        /// Gets or sets the type of the consultation
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.ConsultationType")]
        public string ConsultationType { get; set; }

        /// <summary>
        /// Gets or sets the location where the consultation will take place
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.Location")]
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets the model for selecting the legal's supervisor
        /// </summary>
        public LegalSupervisorModel LegalSupervisor { get; set; }

        /// <summary>
        /// This class never creates LegalSupervisor, so that property stays null unless whoever
        /// builds the model assigns it.
        /// </summary>
        public bool IsRepresentedCustomer { get; set; }

        /// <summary>
        /// Gets or sets the menu's treatment course id
        /// </summary>
        public int TreatmentCourseId { get; set; }

        /// <summary>
        /// Gets or sets the treatment course
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.TreatmentCourse")]
        public string TreatmentCourse { get; set; }

        /// <summary>
        /// Gets or sets the consultation status id
        /// </summary>
        public int ConsultationStatusId { get; set; }

        /// <summary>
        /// Gets or sets the consultation status
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.ConsultationStatus")]
        public string ConsultationStatus { get; set; }

        /// <summary>
        /// Gets or sets the date and time of entity creation
        /// </summary>
        public DateTime CreatedOnUtc { get; set; }

        /// <summary>
        /// Gets or sets the date and time of entity update
        /// </summary>
        public DateTime UpdatedOnUtc { get; set; }

        /// <summary>
        /// Gets or sets the flag for the deleted consultations
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// Gets or sets the flag for the favorite consultations
        /// </summary>
        public bool IsFavorite { get; set; }

        /// <summary>
        /// Gets or sets the consultation reason
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.ConsultationReason")]
        public string ConsultationReason { get; set; }

        /// <summary>
        /// Gets or sets the flag indicating whether a clinic visit is required
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.RequireClinicVisit")]
        public bool? RequireClinicVisit { get; set; }

        /// <summary>
        /// Gets or sets the flag for paid consulations
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.IsPaid")]
        public bool IsPaid { get; set; }

        /// <summary>
        /// Gets or sets the flag for pending consultations
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.IsPending")]
        public bool IsPending { get; set; }

        /// <summary>
        /// Gets or sets the customer's phone number
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.CustomerPhoneNumber")]
        public string CustomerPhoneNumber { get; set; }

        /// <summary>
        /// Gets or sets the customer's city
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.CustomerCity")]
        public string CustomerCity { get; set; }

        /// <summary>
        /// Gets or sets the customer's address
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.CustomerAddress")]
        public string CustomerAddress { get; set; }

        /// <summary>
        /// Gets or sets the appointment date
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.AppointmentDate")]
        public string AppointmentDate { get; set; }

        /// <summary>
        /// Gets or sets the customer's fullname
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.CustomerName")]
        public string CustomerFullName { get; set; }

        /// <summary>
        /// Gets or sets the online nutritionist's fullname(es)
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.DoctorFullName")]
        public string OnlineNutritionistFullName { get; set; }

        /// <summary>
        /// Gets or sets the full names of all participating doctors
        /// </summary>
        [AlbelioResourceDisplayName("Admin.SpecialistsBoard.AllDoctors.FullNames")]
        public string AllParticipantsDoctorsFullNames { get; set; }

        /// <summary>
        /// Gets or sets the flag for group consultation
        /// </summary>
        public bool IsGroupConsultation { get; set; }

        /// <summary>
        /// Gets or sets the flag for specialists board
        /// </summary>
        public bool IsSpecialistsBoard { get; set; }

        /// <summary>
        /// Gets or sets the participant's full name(es)
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.Participant")]
        public string ParticipantsFullName { get; set; }
        
        /// <summary>
        /// Gets or sets the consultation type (individual/other doctors/specialists board) for group consultation
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.GroupConsultationType")]
        public string GroupConsultationType { get; set; }

        /// <summary>
        /// Gets or sets the customer's email
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.CustomerEmail")]
        public string CustomerEmail { get; set; }

        /// <summary>
        /// Gets or sets the flag for a cancelled consultation
        /// </summary>
        public bool CancelledConsultation { get; set; }

        /// <summary>
        /// Gets or sets the date of the cancellation
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.CancelledDate")]
        public string CancelledDate { get; set; }

        /// <summary>
        /// Gets or sets the online nutritionist's speciality on which the consultation was made
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.Speciality")]
        public string Speciality { get; set; }
        /// <summary>
        /// Duration is display text like the date fields, so no arithmetic can be done on it here.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.Duration")]
        public string Duration { get; set; }

        /// <summary>
        /// Gets or sets the platform from which the consultation was made
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.Fields.RegisteredAt")]
        public string RegisteredAt { get; set; }

        /// <summary>
        /// Gets or sets the flag for reactivating the apointment if it has been deleted
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.ReactivateVoucher")]
        public bool VoucherCanBeReactivated { get; set; }

        /// <summary>
        /// A request flag posted from the form. It is separate from CancelledConsultation, which
        /// describes a state already reached.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.OnlineNutritionist.Fields.CancelConsultation")]
        public bool CancelConsultation { get; set; }

        /// <summary>
        /// The label reuses a resource key from the nutritionist waiting-room modal, so editing
        /// that text also changes this label.
        /// </summary>
        [AlbelioResourceDisplayName("nutritionist.waitingroom.modal.postponeconsultation.reasonforconsultation")]
        public string ConsultationCancelReason { get; set; }

        /// <summary>
        /// These capability flags are set by whoever builds the model. Nothing in this class
        /// computes or enforces them.
        /// </summary>
        public bool CanBeCancelled { get; set; }

        public bool CanManageConsultations { get; set; }

        public bool CanViewConsultationFiles { get; set; }

        #endregion
    }

    /// <summary>
    /// Represents a model for the consultation list
    /// </summary>
    public partial class ConsultationListModel : BaseAlbelioModel
    {
        #region Ctor

        /// <summary>
        /// The lists are created empty so that views and model binding can enumerate them without
        /// null checks. An empty SearchConsultationStatuses means no status was chosen.
        /// </summary>
        public ConsultationListModel()
        {
            AvailableRequireVisitClinicStatuses = new List<SelectListItem>();
            AvailableConsultationStatuses = new List<SelectListItem>();
            SearchConsultationStatuses = new List<int>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the appointment date for the consultations
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultations.List.AppointmentDate")]
        [UIHint("DateNullable")]
        public DateTime? ConsultationDate { get; set; }

        /// <summary>
        /// Gets or sets the start date for the consultations
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultations.List.StartDate")]
        [UIHint("DateNullable")]
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Gets or sets the end date for the consultations
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultations.List.EndDate")]
        [UIHint("DateNullable")]
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Gets or sets the flag indicating whether to require a visit to the clinic
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.List.RequireVisitClinic")]
        public int RequireVisitClinic { get; set; }

        /// <summary>
        /// Gets or sets the consultation status
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.List.ConsultationStatus")]
        public int ConsultationStatus { get; set; }

        /// <summary>
        /// Gets or sets the initial cost
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.List.InitialPrice")]
        public decimal InitialCost { get; set; }

        /// <summary>
        /// Gets or sets the final cost
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.List.FinalPrice")]
        public decimal FinalCost { get; set; }

        /// <summary>
        /// The amounts above carry no currency of their own, and this text is what labels them.
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// Gets or sets available consultations require visit clinic statuses
        /// </summary>
        public IList<SelectListItem> AvailableRequireVisitClinicStatuses { get; set; }
        
        /// <summary>
        /// Gets or sets available consultations statuses
        /// </summary>
        public IList<SelectListItem> AvailableConsultationStatuses { get; set; }
        
        /// <summary>
        /// Gets or sets consultations statuses of search
        /// </summary>
        [UIHint("MultiSelect")]
        [AlbelioResourceDisplayName("Admin.Consultation.List.ConsultationStatus")]
        public IList<int> SearchConsultationStatuses { get; set; }

        /// <summary>
        /// Gets or sets the first name of the buyer of the consultation
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.List.CustomerFirstName")]
        public string CustomerFirstName { get; set; }

        /// <summary>
        /// Gets or sets the last name of the buyer of the consultation
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.List.CustomerLastName")]
        public string CustomerLastName { get; set; }

        /// <summary>
        /// Gets or sets the first name of the online nutritionist for the consultation
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.List.DoctorFirstName")]
        public string DoctorFirstName { get; set; }

        /// <summary>
        /// Gets or sets the last name of the online nutritionist for the consultation
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Consultation.List.DoctorLastName")]
        public string DoctorLastName { get; set; }
        #endregion
    }
}
