/*
 * Requires a professional title of at most 50 characters, reporting a shared required-field or
 * maximum-length message.
 */
using FluentValidation;
using Albelio.Admin.Models.OnlineNutritionists;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;

namespace Albelio.Admin.Validators.OnlineNutritionist
{
    public class ProfessionalTitleValidator : BaseAlbelioValidator<ProfessionalTitleModel>
    {
        public ProfessionalTitleValidator(ILocalizationService localizationService)
        {
            // Length(0, 50) accepts any count up to 50 and leaves the empty case to NotEmpty, so a
            // blank title reports only the required-field message.
            RuleFor(x => x.Title).NotEmpty().WithMessage(localizationService.GetResource("common.fields.required")).Length(0, 50).WithMessage(localizationService.GetResource("common.text.maxlength.reached"));
        }
    }
}
