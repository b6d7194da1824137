namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// Represents a type of question
    /// </summary>
    public partial class QuestionType : BaseEntity
    {
        /// <summary>
        /// Plain name pair; this type has no localization marker.
        /// </summary>
        public string Name { get; set; }

        public string SystemName { get; set; }
    }
}
