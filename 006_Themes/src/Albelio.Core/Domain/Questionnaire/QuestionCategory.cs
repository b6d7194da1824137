using Albelio.Core.Domain.Localization;

namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// Represents a category of questions
    /// </summary>
    public partial class QuestionCategory : BaseEntity, ILocalizedEntity
    {
        /// <summary>
        /// Unlike QuestionType and QuestionnaireType, this class implements ILocalizedEntity.
        /// </summary>
        public string Name { get; set; }

        public string SystemName { get; set; }
    }
}
