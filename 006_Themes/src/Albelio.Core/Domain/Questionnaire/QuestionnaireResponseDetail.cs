/*
 * Holds one answer inside a patient's questionnaire response, linking the response, the section,
 * the question and the chosen answer by id, with optional typed text and a flag for text answers.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// Represents an answer to a question of an answered questionnaire
    /// </summary>
    public partial class QuestionnaireResponseDetail : BaseEntity
    {
        public int QuestionnaireResponseHeaderId { get; set; }

        public virtual QuestionnaireResponseHeader QuestionnaireResponseHeader { get; set; }

        public int SectionId { get; set; }

        /// <summary>
        /// The attribute binds this navigation to SectionId, whose name differs from the
        /// navigation's own name.
        /// </summary>
        [ForeignKey("SectionId")]
        public virtual QuestionnaireSectionHeader QuestionnaireSectionHeader { get; set; }

        public int QuestionId { get; set; }

        public virtual Question Question { get; set; }

        public int AnswerId { get; set; }

        [ForeignKey("AnswerId")]
        public virtual QuestionAnswer QuestionAnswer { get; set; }

        public string UserInput { get; set; }

        public bool IsText { get; set; }
    }
}
