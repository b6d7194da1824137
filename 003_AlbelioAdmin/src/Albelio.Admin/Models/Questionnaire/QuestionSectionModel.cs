/*
 * Models for placing questions inside a questionnaire section. A grid row shows the section and
 * question ids, the question's text and type, its display order and its required flag. An edit
 * model picks a question from AvailableQuestions and sets its order and required flag, and
 * QuestionSectionValidator validates it. The edit model's constructor starts the option list
 * empty.
 */
using FluentValidation.Attributes;
using Albelio.Admin.Validators.Questionnaires;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;
using System.Collections.Generic;
using System.Web.Mvc;

namespace Albelio.Admin.Models.Questionnaire
{
    public class QuestionSectionAssociationGridModel : BaseAlbelioEntityModel
    {
        public int SectionID { get; set; }
        public int QuestionID { get; set; }

        [AlbelioResourceDisplayName("Admin.QuestionnaireSection.Question.Text")]
        public string QuestionText { get; set; }

        [AlbelioResourceDisplayName("Admin.QuestionnaireSection.Question.Type")]
        public string QuestionType { get; set; }

        [AlbelioResourceDisplayName("Admin.QuestionSection.Fields.DisplayOrder")]
        public int DisplayOrder { get; set; }

        [AlbelioResourceDisplayName("Admin.QuestionSection.Fields.Required")]
        public bool Required { get; set; }
    }

    [Validator(typeof(QuestionSectionValidator))]
    public class QuestionSectionModel : BaseAlbelioEntityModel
    {
        public QuestionSectionModel()
        {
            AvailableQuestions = new List<SelectListItem>();
        }

        /// <summary>
        /// QuestionText and QuestionTypeId describe the chosen question and have no display label.
        /// </summary>
        public string QuestionText { get; set; }

        public int QuestionTypeId { get; set; }

        public int SectionId { get; set; }

        [AlbelioResourceDisplayName("Admin.QuestionSection.Fields.DisplayOrder")]
        public int DisplayOrder { get; set; }

        [AlbelioResourceDisplayName("Admin.QuestionSection.Fields.Required")]
        public bool Required { get; set; }

        /// <summary>
        /// The question picked from AvailableQuestions; it stays 0 if no value is posted.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.QuestionSection.Fields.SelectedQuestionId")]
        public int QuestionId { get; set; }
        public bool IsBlockedSection { get; set; }

        public IList<SelectListItem> AvailableQuestions { get; set; }
    }
}
