/*
 * Places a question in a questionnaire section, with a Required flag and order for that placement
 * only.
 */
namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// Represents a question of a section
    /// </summary>
    public partial class QuestionSectionAssociation : BaseEntity
    {
        public int SectionID { get; set; }

        public virtual QuestionnaireSectionHeader Section { get; set; }

        public int QuestionID { get; set; }

        public virtual Question Question { get; set; }

        /// <summary>
        /// Required and DisplayOrder live on the association, so a question can be required in one
        /// section and optional in another.
        /// </summary>
        public bool Required { get; set; }

        public int DisplayOrder { get; set; }
    }
}
