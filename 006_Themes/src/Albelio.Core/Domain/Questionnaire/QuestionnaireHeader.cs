/*
 * Defines a localizable questionnaire: its type, obligation, consultation-related flags,
 * description and consent text, and state flags. It reaches its response headers, specialty-doctor
 * associations and recurrence-doctor associations through three collections, each created empty on
 * first read.
 */
using System;
using System.Collections.Generic;
using Albelio.Core.Domain.Localization;

namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// Represents a questionnaire
    /// </summary>
    public partial class QuestionnaireHeader : BaseEntity, ILocalizedEntity
    {
        public string QuestionnaireName { get; set; }

        public int QuestionnaireTypeId { get; set; }

        public virtual QuestionnaireType QuestionnaireType { get; set; }

        /// <summary>
        /// IssueObligation is a nullable int rather than IssueObligationTypes. It can hold Required
        /// = 1, Optional = 2, null, or any other number, and this class does not check which.
        /// </summary>
        public int? IssueObligation { get; set; }

        public bool RequiredBeforeConsultation { get; set; }

        public bool ShowDefaultToAppointment { get; set; }

        public string Description { get; set; }

        public string PatientConsent { get; set; }

        /// <summary>
        /// FinishDuringConsultationDateUTC is nullable, so it can be left unset.
        /// </summary>
        public DateTime? FinishDuringConsultationDateUTC { get; set; }

        /// <summary>
        /// IsActive and IsBlocked are independent flags, as on Question.
        /// </summary>
        public bool IsActive { get; set; }

        public bool IsBlocked { get; set; }

        /// <summary>
        /// All three collections use the same lazy getter. If the backing field is null, a new
        /// empty List is stored and returned, so these properties never yield null.
        /// </summary>
        private ICollection<QuestionnaireResponseHeader> _questionnaireResponseHeaders;
        public virtual ICollection<QuestionnaireResponseHeader> QuestionnaireResponseHeaders
        {
            get { return _questionnaireResponseHeaders ?? (_questionnaireResponseHeaders = new List<QuestionnaireResponseHeader>()); }
            set { _questionnaireResponseHeaders = value; }
        }

        private ICollection<QuestionnaireSpecialtyDoctorAssociation> _questionnaireSpecialtyDoctorAssociations;
        public virtual ICollection<QuestionnaireSpecialtyDoctorAssociation> QuestionnaireSpecialtyDoctorAssociations
        {
            get { return _questionnaireSpecialtyDoctorAssociations ?? (_questionnaireSpecialtyDoctorAssociations = new List<QuestionnaireSpecialtyDoctorAssociation>()); }
            set { _questionnaireSpecialtyDoctorAssociations = value; }
        }

        private ICollection<QuestionnaireRecurrenceDoctorAssociation> _questionnaireRecurrenceDoctorAssociations;
        public virtual ICollection<QuestionnaireRecurrenceDoctorAssociation> QuestionnaireRecurrenceDoctorAssociations
        {
            get { return _questionnaireRecurrenceDoctorAssociations ?? (_questionnaireRecurrenceDoctorAssociations = new List<QuestionnaireRecurrenceDoctorAssociation>()); }
            set { _questionnaireRecurrenceDoctorAssociations = value; }
        }
    }
}
