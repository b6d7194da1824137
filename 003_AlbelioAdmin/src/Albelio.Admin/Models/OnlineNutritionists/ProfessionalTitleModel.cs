/*
 * Edit model for a professional title with an active flag, validated by ProfessionalTitleValidator
 * through the FluentValidation attribute. Translations of Title, one per language, go in Locales,
 * keyed by LanguageId.
 */
using System.Collections.Generic;
using FluentValidation.Attributes;
using Albelio.Admin.Validators.OnlineNutritionist;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Localization;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    [Validator(typeof(ProfessionalTitleValidator))]
    public class ProfessionalTitleModel : BaseAlbelioEntityModel, ILocalizedModel<ProfessionalTitleLocalizedModel>
    {
        #region Ctor

        public ProfessionalTitleModel()
        {
            // Locales is created empty, so it is never null on a new title.
            Locales = new List<ProfessionalTitleLocalizedModel>();
        }

        #endregion

        /// <summary>
        /// Overridden to give the inherited Id its own display name.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.ProfessionalTitle.ID")]
        public override int Id { get; set; }

        [AlbelioResourceDisplayName("Admin.ProfessionalTitle.Title")]
        public string Title { get; set; }

        [AlbelioResourceDisplayName("Admin.ProfessionalTitle.Active")]
        public bool Active { get; set; }

        public IList<ProfessionalTitleLocalizedModel> Locales { get; set; }
    }

    public class ProfessionalTitleLocalizedModel : ILocalizedModelLocal
    {
        /// <summary>
        /// The language into which this entry translates Title.
        /// </summary>
        public int LanguageId { get; set; }

        [AlbelioResourceDisplayName("Admin.ProfessionalTitle.Title")]
        public string Title { get; set; }
    }
}
