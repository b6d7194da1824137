namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// Represents a type of questionnaire
    /// </summary>
    public partial class QuestionnaireType : BaseEntity
    {
        /// <summary>
        /// Plain name pair; this type has no localization marker.
        /// </summary>
        public string Name { get; set; }

        public string SystemName { get; set; }
    }
}
