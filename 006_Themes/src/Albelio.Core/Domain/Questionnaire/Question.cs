/*
 * Defines a localizable question with a type, an optional category and active and blocked flags.
 * Its possible answers and its placements in questionnaire sections are held in two collections,
 * each created empty on first read.
 */
using System.Collections.Generic;
using Albelio.Core.Domain.Localization;

namespace Albelio.Core.Domain.Questionnaire
{
    /// <summary>
    /// Represents a question
    /// </summary>
    public partial class Question : BaseEntity, ILocalizedEntity
    {
        public string QuestionText { get; set; }

        /// <summary>
        /// TitleText is paired with HasTitle. Both are plain properties, and nothing here keeps
        /// them consistent.
        /// </summary>
        public string TitleText { get; set; }

        public int QuestionTypeId { get; set; }

        public virtual QuestionType QuestionType { get; set; }

        /// <summary>
        /// QuestionCategoryId is nullable, so a question can have no category.
        /// </summary>
        public int? QuestionCategoryId { get; set; }

        public virtual QuestionCategory QuestionCategory { get; set; }

        public bool IsSingleLine { get; set; }

        public bool HasTitle { get; set; }

        public bool IsActive { get; set; }

        public bool IsBlocked { get; set; }

        /// <summary>
        /// Answers uses the lazy pattern: a null backing field is replaced by an empty List on
        /// read, so callers can Add without a null check.
        /// </summary>
        private ICollection<QuestionAnswer> _answers;
        public virtual ICollection<QuestionAnswer> Answers
        {
            get { return _answers ?? (_answers = new List<QuestionAnswer>()); }
            set { _answers = value; }
        }

        /// <summary>
        /// A question can sit in several sections. Each QuestionSectionAssociation row carries its
        /// own Required flag and order.
        /// </summary>
        private ICollection<QuestionSectionAssociation> _questionSectionAssociations;
        public virtual ICollection<QuestionSectionAssociation> QuestionSectionAssociations
        {
            get { return _questionSectionAssociations ?? (_questionSectionAssociations = new List<QuestionSectionAssociation>()); }
            set { _questionSectionAssociations = value; }
        }
    }
}
