/*
 * Edit model for one answer option of a questionnaire question. It holds the answer text, display
 * order, active flag and an optional free-text input with its label and length limit. It keeps the
 * owning question's id, type and name, and whether that question is blocked. The constructor
 * starts the per-language texts as an empty list, and QuestionAnswerValidator validates the model
 * through FluentValidation.
 */
using FluentValidation.Attributes;
using Albelio.Admin.Validators.Questionnaires;
using Albelio.Core.Domain.Questionnaire;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Localization;
using Albelio.Web.Framework.Mvc;
using System.Collections.Generic;
using System.Web.Mvc;

namespace Albelio.Admin.Models.Questionnaire
{
    [Validator(typeof(QuestionAnswerValidator))]
    public class QuestionAnswerModel : BaseAlbelioEntityModel, ILocalizedModel<QuestionAnswerLocalizedModel>
    {
        public QuestionAnswerModel()
        {
            Locales = new List<QuestionAnswerLocalizedModel>();
        }

        [AlbelioResourceDisplayName("Admin.QuestionAnswer.Fields.AnswerText")]
        public string AnswerText { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.DisplayOrder")]
        public int DisplayOrder { get; set; }

        /// <summary>
        /// Nullable, so an answer can be saved with no limit set.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.UserInputLimit")]
        public int? UserInputLimit { get; set; }

        [AlbelioResourceDisplayName("Admin.QuestionAnswer.Fields.HasUserInput")]
        public bool HasUserInput { get; set; }

        [AlbelioResourceDisplayName("Admin.QuestionAnswer.Fields.UserInputLabel")]
        public string UserInputLabel { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.IsActive")]
        public bool IsActive { get; set; }

        public int QuestionId { get; set; }
        public QuestionTypes QuestionType { get; set; }

        [AlbelioResourceDisplayName("Admin.QuestionAnswer.Fields.QuestionName")]
        public string QuestionName { get; set; }
        public bool IsBlockedQuestion { get; set; }

        public IList<QuestionAnswerLocalizedModel> Locales { get; set; }
        /// <summary>
        /// This is a separate int from UserInputLimit and is not nullable, so it is 0 when nothing
        /// sets it.
        /// </summary>
        public int MedicalDocumentInputCharacterLimit { get; set; }
    }

    /// <summary>
    /// One language's copy of AnswerText and UserInputLabel, identified by LanguageId.
    /// </summary>
    public class QuestionAnswerLocalizedModel : ILocalizedModelLocal
    {
        public int LanguageId { get; set; }

        [AlbelioResourceDisplayName("Admin.QuestionAnswer.Fields.AnswerText")]
        public string AnswerText { get; set; }

        [AlbelioResourceDisplayName("Admin.QuestionAnswer.Fields.UserInputLabel")]
        public string UserInputLabel { get; set; }
    }
}
