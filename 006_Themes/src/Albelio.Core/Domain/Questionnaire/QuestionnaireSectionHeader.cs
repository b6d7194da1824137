/*
 * Describes a localizable section of questions, holding a name, a description, active and blocked
 * flags and its links to questions.
 */
using System.Collections.Generic;
using Albelio.Core.Domain.Localization;

namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// Represents a section of questionnaires
    /// </summary>
    public partial class QuestionnaireSectionHeader : BaseEntity, ILocalizedEntity
    {
        public string Description { get; set; }

        private ICollection<QuestionSectionAssociation> _questionSectionAssociations;
        /// <summary>
        /// Reading the property never yields null: a missing list is replaced by a new empty one,
        /// so items can be added straight away.
        /// </summary>
        public virtual ICollection<QuestionSectionAssociation> QuestionSectionAssociations
        {
            get { return _questionSectionAssociations ?? (_questionSectionAssociations = new List<QuestionSectionAssociation>()); }
            set { _questionSectionAssociations = value; }
        }

        public string SectionName { get; set; }

        public bool IsActive { get; set; }

        public bool IsBlocked { get; set; }
    }
}
