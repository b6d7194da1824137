/*
 * Validates the GDPR consent settings form. The consent message is always required, and the
 * required-message text is checked only for consents marked as required. Messages are resolved
 * once, at construction, from localization resources.
 */
using FluentValidation;
using Albelio.Admin.Models.Settings;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;

namespace Albelio.Admin.Validators.Settings
{
    public class GdprConsentValidator : BaseAlbelioValidator<GdprConsentModel>
    {
        public GdprConsentValidator(ILocalizationService localizationService)
        {
            //info: we cannot use [Required] in models, and we need to support localization of error messages

            RuleFor(x => x.Message)
                .NotEmpty().WithMessage(localizationService.GetResource("Admin.Configuration.Settings.Gdpr.Consent.Message.Required"));
            When(x => x.IsRequired, () =>
            {
                // Skipped when IsRequired is false, so an empty RequiredMessage is accepted in
                // that case.
                RuleFor(x => x.RequiredMessage)
                    .NotEmpty()
                    .WithMessage(localizationService.GetResource(
                        "Admin.Configuration.Settings.Gdpr.Consent.RequiredMessage.Required"));
            });
        }
    }
}
