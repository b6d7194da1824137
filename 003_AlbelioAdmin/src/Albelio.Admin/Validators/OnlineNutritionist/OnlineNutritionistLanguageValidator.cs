/*
 * Requires a name, code and display order for a nutritionist language entry, reusing the general
 * language-configuration message resources.
 */
using FluentValidation;
using Albelio.Admin.Models.OnlineNutritionists;
using Albelio.Data;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;

namespace Albelio.Admin.Validators.OnlineNutritionist
{
    /// <summary>
    /// Represents a nutritionist languages validator
    /// </summary>
    public class OnlineNutritionistLanguageValidator : BaseAlbelioValidator<OnlineNutritionistLanguageModel>
    {
        #region Ctor

        public OnlineNutritionistLanguageValidator(ILocalizationService localizationService, IDbContext dbContext)
        {
            RuleFor(x => x.LanguageName)
                .NotEmpty()
                .WithMessage(localizationService.GetResource("Admin.Configuration.Languages.Fields.Name.Required"));
            RuleFor(x => x.LanguageCode)
                .NotEmpty()
                .WithMessage(localizationService.GetResource("Admin.Configuration.Languages.Fields.UniqueSeoCode.Required"));
            // NotEmpty also rejects a type's default value, so if DisplayOrder is numeric, an
            // order of zero fails as well as a missing one.
            RuleFor(x => x.DisplayOrder)
               .NotEmpty()
               .WithMessage(localizationService.GetResource("Admin.Configuration.Languages.Fields.DisplayOrder.Required"));          

        }

        #endregion
    }
}
