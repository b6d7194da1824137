/*
 * Places a section into a questionnaire, with whether the section's name is shown, whether the
 * section is required and its position among the questionnaire's sections.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// Represents a section of a questionnaire
    /// </summary>
    public partial class QuestionnaireSectionAssociation : BaseEntity
    {
        public int QuestionnaireID { get; set; }

        /// <summary>
        /// These attributes point the navigations at the QuestionnaireID and SectionID columns,
        /// whose spelling differs from the navigation names.
        /// </summary>
        [ForeignKey("QuestionnaireID")]
        public virtual QuestionnaireHeader QuestionnaireHeader { get; set; }

        public int SectionID { get; set; }

        [ForeignKey("SectionID")]
        public virtual QuestionnaireSectionHeader QuestionnaireSectionHeader { get; set; }

        public bool DisplaySectionName { get; set; }

        public bool Required { get; set; }

        public int DisplayOrder { get; set; }
    }
}
