using Albelio.Core.Domain.OnlineNutritionists;

namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// Represents a questionnaire assigned to a specialty of a specialist
    /// </summary>
    public partial class QuestionnaireSpecialtyDoctorAssociation : BaseEntity
    {
        public int QuestionnaireID { get; set; }

        public int? SpecialtyID { get; set; }

        public virtual OnlineNutritionistTopic Specialty { get; set; }

        public int? DoctorID { get; set; }

        public virtual OnlineNutritionist Doctor { get; set; }
    }
}
