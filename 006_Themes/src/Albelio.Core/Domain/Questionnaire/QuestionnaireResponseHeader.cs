/*
 * Records one questionnaire a patient filled in: the questionnaire it answers, an optional
 * consultation, the customer it is for and the one it is assigned to, edit and consent flags,
 * creation and update times, and its answer rows.
 */
using System;
using System.Collections.Generic;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Doctor;

namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// Represents a questionnaire answered by a patient
    /// </summary>
    public partial class QuestionnaireResponseHeader : BaseEntity
    {
        public int QuestionnaireHeaderId { get; set; }

        public virtual QuestionnaireHeader QuestionnaireHeader { get; set; }

        public int? ConsultationId { get; set; }

        public virtual Consultation Consultation { get; set; }

        public int? ForCustomerId { get; set; }

        public virtual Customer ForCustomer { get; set; }

        public int? AssignedToId { get; set; }

        public virtual Customer AssignedTo { get; set; }

        public bool IsEditable { get; set; }

        public bool PatientConsentResponse { get; set; }

        public DateTime CreatedOnUtc { get; set; }

        public DateTime UpdatedOnUtc { get; set; }

        /// <summary>
        /// The getter creates an empty list on first read, so callers can add details without a
        /// null check; a null set through the setter is replaced by a new list on the next read.
        /// </summary>
        private ICollection<QuestionnaireResponseDetail> _questionnaireResponseDetails;
        public virtual ICollection<QuestionnaireResponseDetail> QuestionnaireResponseDetails
        {
            get { return _questionnaireResponseDetails ?? (_questionnaireResponseDetails = new List<QuestionnaireResponseDetail>()); }
            set { _questionnaireResponseDetails = value; }
        }
    }
}
