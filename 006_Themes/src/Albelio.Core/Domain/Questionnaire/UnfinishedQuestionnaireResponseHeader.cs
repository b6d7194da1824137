/*
 * Describes a questionnaire response still open, with its consultation's date and hour, group
 * flag, issue obligation type and patients' names; unlike the entities nearby it does not derive
 * from BaseEntity.
 */
using System;

namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// Represents a questionnaire not yet finished by a patient
    /// </summary>
    public partial class UnfinishedQuestionnaireResponseHeader
    {
        public int QuestionnaireResponseHeaderId { get; set; }

        public int ConsultationId { get; set; }

        public DateTime ConsultationDate { get; set; }

        /// <summary>
        /// The time of day is kept in its own TimeSpan, apart from ConsultationDate.
        /// </summary>
        public TimeSpan ConsultationHour { get; set; }

        public bool IsForGroupConsultation { get; set; }

        public int IssueObligationTypeId { get; set; }

        public string PatientsNames { get; set; }
    }
}
