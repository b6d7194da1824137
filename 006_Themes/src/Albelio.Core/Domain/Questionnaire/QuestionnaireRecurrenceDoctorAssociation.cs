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
    }
}
