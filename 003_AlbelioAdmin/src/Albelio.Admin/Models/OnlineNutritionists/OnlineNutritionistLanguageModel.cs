/*
 * Edit model for a language entry used with online nutritionists, checked by
 * OnlineNutritionistLanguageValidator. It holds the language name, code, display order and chosen
 * flag image file. FlagFileNames lists the files to choose from, and Locales holds a translated
 * LanguageName for each language.
 */
using System.Collections.Generic;
using FluentValidation.Attributes;
using Albelio.Admin.Validators.OnlineNutritionist;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Localization;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    [Validator(typeof(OnlineNutritionistLanguageValidator))]
    public partial class OnlineNutritionistLanguageModel : BaseAlbelioEntityModel, ILocalizedModel<OnlineNutritionistLanguageLocalizedModel>
    {
        public OnlineNutritionistLanguageModel()
        {
            // Both lists start empty, so a fresh model can be rendered before they are filled.
            FlagFileNames = new List<string>();
            Locales = new List<OnlineNutritionistLanguageLocalizedModel>();
        }

        /// <summary>
        /// Redeclares the inherited Id, which is possible only because the base member is virtual
        /// or abstract.
        /// </summary>
        public override int Id { get; set; }

        [AlbelioResourceDisplayName("LanguageNomenclator.LanguageName")]
        public string LanguageName { get; set; }

        [AlbelioResourceDisplayName("LanguageNomenclator.LanguageCode")]
        public string LanguageCode { get; set; }

        [AlbelioResourceDisplayName("LanguageNomenclator.DisplayOrder")]
        public int DisplayOrder { get; set; }

        [AlbelioResourceDisplayName("Admin.Configuration.Languages.Fields.FlagImageFileName")]
        public string FlagImageFileName { get; set; }
        /// <summary>
        /// Candidate flag image file names; the one selected is expected in FlagImageFileName.
        /// </summary>
        public IList<string> FlagFileNames { get; set; }

        public IList<OnlineNutritionistLanguageLocalizedModel> Locales { get; set; }
    }

    public partial class OnlineNutritionistLanguageLocalizedModel : ILocalizedModelLocal
    {
        /// <summary>
        /// The language into which this entry translates LanguageName.
        /// </summary>
        public int LanguageId { get; set; }

        [AlbelioResourceDisplayName("LanguageNomenclator.LanguageName")]
        public string LanguageName { get; set; }
    }
}
