/*
 * Edit model of a questionnaire section, validated by QuestionnaireSectionValidator. It carries
 * the questions the section contains and, in Locales, per-language copies of its name and
 * description.
 */
using FluentValidation.Attributes;
using Albelio.Admin.Validators.Questionnaires;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Localization;
using Albelio.Web.Framework.Mvc;
using System.Collections.Generic;

namespace Albelio.Admin.Models.Questionnaire
{
    [Validator(typeof(QuestionnaireSectionValidator))]
    public class QuestionnaireSectionModel : BaseAlbelioEntityModel, ILocalizedModel<QuestionnaireSectionLocalizedModel>
    {
        /// <summary>
        /// Both collections start empty, so views and mapping can add to them without null checks.
        /// </summary>
        public QuestionnaireSectionModel()
        {
            Questions = new List<QuestionSectionModel>();
            Locales = new List<QuestionnaireSectionLocalizedModel>();
        }

        [AlbelioResourceDisplayName("Admin.QuestionnaireSection.Fields.SectionName")]
        public string SectionName { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.Description")]
        public string Description { get; set; }

        [AlbelioResourceDisplayName("Admin.QuestionnaireSection.Fields.IsActive")]
        public bool IsActive { get; set; }

        /// <summary>
        /// Unlike the fields above, this has no display-name attribute, so it has no localized
        /// label.
        /// </summary>
        public bool IsBlocked { get; set; }

        public List<QuestionSectionModel> Questions { get; set; }

        public IList<QuestionnaireSectionLocalizedModel> Locales { get; set; }
    }

    /// <summary>
    /// One language's translation of the section; LanguageId selects the language and the two texts
    /// mirror the main model's fields.
    /// </summary>
    public class QuestionnaireSectionLocalizedModel : ILocalizedModelLocal
    {
        public int LanguageId { get; set; }

        [AlbelioResourceDisplayName("Admin.QuestionnaireSection.Fields.SectionName")]
        public string SectionName { get; set; }

        [AlbelioResourceDisplayName("Admin.Questionnaire.Fields.Description")]
        public string Description { get; set; }
    }
}
