using System;

namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// Represents a recurrent questionnaire a specialist assigns to a patient
    /// </summary>
    public partial class QuestionnaireRecurrenceDoctorAssociation : BaseEntity
    {
        public int QuestionnaireId { get; set; }

        public virtual QuestionnaireHeader Questionnaire { get; set; }

        public int CustomerId { get; set; }

        public DateTime? InvalidatedOnUtc { get; set; }

        /// <summary>
        /// The first and the last day the patient fills the questionnaire in (every day)
        /// </summary>
        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        /// <summary>
        /// Whether a response to the questionnaire may be assigned: the association is valid and the questionnaire active
        /// </summary>
        public bool IsQuestionnaireAssignable()
        {
            return !InvalidatedOnUtc.HasValue && Questionnaire != null && Questionnaire.IsActive;
        }
    }
}
