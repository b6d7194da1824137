/*
 * Edit model for one frequently asked question, checked by FrequentlyAskedQuestionValidator
 * through the FluentValidation attribute. Question and Answer accept HTML, and Locales repeats
 * that pair once per language, each entry tagged with its LanguageId. Published and the creation
 * time exist only on the main model.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using FluentValidation.Attributes;
using Albelio.Admin.Validators.FrequentlyAskedQuestions;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Localization;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.FrequentlyAskedQuestions
{
    [Validator(typeof(FrequentlyAskedQuestionValidator))]
    public partial class FrequentlyAskedQuestionModel : BaseAlbelioEntityModel, ILocalizedModel<FrequentlyAskedQuestionLocalizedModel>
    {
        #region Ctor

        public FrequentlyAskedQuestionModel()
        {
            // Locales is an empty list rather than null, so a new question can be shown and mapped
            // before any language entries are added.
            Locales = new List<FrequentlyAskedQuestionLocalizedModel>();
        }

        #endregion

        [AlbelioResourceDisplayName("Admin.FrequentlyAskedQuestion.Question")]
        [AllowHtml]
        public string Question { get; set; }

        [AlbelioResourceDisplayName("Admin.FrequentlyAskedQuestion.Answer")]
        [AllowHtml]
        public string Answer { get; set; }

        [AlbelioResourceDisplayName("Admin.FrequentlyAskedQuestion.Published")]
        public bool Published { get; set; }

        /// <summary>
        /// This is a string, so the creation time must already be formatted before the model
        /// reaches the view.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.FrequentlyAskedQuestion.CreatedOnUtc")]
        public string CreatedOnUtc { get; set; }

        //locales
        public IList<FrequentlyAskedQuestionLocalizedModel> Locales { get; set; }
    }

    public partial class FrequentlyAskedQuestionLocalizedModel : ILocalizedModelLocal
    {
        /// <summary>
        /// Ties this Question and Answer pair to one language.
        /// </summary>
        public int LanguageId { get; set; }

        [AlbelioResourceDisplayName("Admin.FrequentlyAskedQuestion.Question")]
        [AllowHtml]
        public string Question { get; set; }

        [AlbelioResourceDisplayName("Admin.FrequentlyAskedQuestion.Answer")]
        [AllowHtml]
        public string Answer { get; set; }
    }
}
