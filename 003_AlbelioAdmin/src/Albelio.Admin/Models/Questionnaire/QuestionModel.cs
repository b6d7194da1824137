/*
 * Models for the question screens: a grid row, a search form, the full edit model and its
 * per-language texts. QuestionListModel carries the search term and the status and type ids chosen
 * from its dropdown lists. QuestionGridModel shows each result, with its type as text.
 * QuestionModel edits one question: its type id, title options, active and blocked flags,
 * category, and its answers as QuestionAnswerModel items. Every constructor starts its lists
 * empty, so views can iterate them directly.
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
    /// <summary>
    /// A grid row; its QuestionType is a string, while QuestionModel stores a QuestionTypeId, so
    /// the type arrives here as text rather than as an id.
    /// </summary>
    public class QuestionGridModel : BaseAlbelioEntityModel
    {
        /// <summary>
        /// Overridden only to attach a display label to the inherited Id.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.ID")]
        public override int Id { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.TitleText")]
        public string QuestionText { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.IsActive")]
        public bool IsActive { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.IsEditable")]
        public bool IsEditable { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.QuestionType")]
        public string QuestionType { get; set; }
    }

    public class QuestionListModel
    {
        public QuestionListModel()
        {
            AvailableStatusValues = new List<SelectListItem>();
            AvailableQuestionTypes = new List<SelectListItem>();
        }

        [AlbelioResourceDisplayName("Admin.Questionnaire.List.SearchTerm")]
        public string SearchTerm { get; set; }

        /// <summary>
        /// Holds the value selected from AvailableStatusValues. It is an int rather than a bool,
        /// and it stays 0 when nothing is posted.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Questionnaire.QuestionList.Status")]
        public int StatusId { get; set; }
        public List<SelectListItem> AvailableStatusValues { get; set; }

        /// <summary>
        /// Follows the same pattern as StatusId, with its value chosen from AvailableQuestionTypes.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Questionnaire.QuestionList.Type")]
        public int QuestionTypeId { get; set; }
        public List<SelectListItem> AvailableQuestionTypes { get; set; }
    }

    /// <summary>
    /// Validated by QuestionValidator through FluentValidation when posted data is bound.
    /// </summary>
    [Validator(typeof(QuestionValidator))]
    public class QuestionModel : BaseAlbelioEntityModel, ILocalizedModel<QuestionLocalizedModel>
    {
        public QuestionModel()
        {
            AvailableQuestionTypes = new List<SelectListItem>();
            Answers = new List<QuestionAnswerModel>();
            Locales = new List<QuestionLocalizedModel>();
        }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.QuestionText")]
        [AllowHtml]
        public string QuestionText { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.QuestionType")]
        public int QuestionTypeId { get; set; }


        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.IsSingleLine")]
        public bool IsSingleLine { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.HasTitle")]
        public bool HasTitle { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.TitleText")]
        public string TitleText { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.IsActive")]
        public bool IsActive { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.IsActive")]
        public bool IsBlocked { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.QuestionCategory")]
        public string QuestionCategory { get; set; }

        public List<SelectListItem> AvailableQuestionTypes { get; set; }
        /// <summary>
        /// The answer options of this question, as full QuestionAnswerModel items that each carry
        /// their own Locales.
        /// </summary>
        public List<QuestionAnswerModel> Answers { get; set; }

        public IList<QuestionLocalizedModel> Locales { get; set; }
    }
    /// <summary>
    /// One language's TitleText and QuestionText for a question; QuestionText accepts HTML here as
    /// it does on QuestionModel.
    /// </summary>
    public class QuestionLocalizedModel : ILocalizedModelLocal
    {
        public int LanguageId { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.TitleText")]
        public string TitleText { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.QuestionText")]
        [AllowHtml]
        public string QuestionText { get; set; }
    }
}
