/*
 * Defines one localizable possible answer to a question, optionally with free user input.
 */
using Albelio.Core.Domain.Localization;

namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// Represents a possible answer of a question
    /// </summary>
    public partial class QuestionAnswer : BaseEntity, ILocalizedEntity
    {
        public int QuestionId { get; set; }

        public virtual Question Question { get; set; }

        public string AnswerText { get; set; }

        /// <summary>
        /// HasUserInput goes with UserInputLabel and UserInputLimit. The limit is nullable, so an
        /// input can have no limit set.
        /// </summary>
        public bool HasUserInput { get; set; }

        public string UserInputLabel { get; set; }

        public int? UserInputLimit { get; set; }

        public int DisplayOrder { get; set; }

        public bool IsActive { get; set; }
    }
}
