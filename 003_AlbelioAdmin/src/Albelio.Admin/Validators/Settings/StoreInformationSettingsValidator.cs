/*
 * Checks the two tracking identifiers in the store information settings form against a fixed
 * length and a character pattern. Each kind of failure reports its own localized message.
 */
using FluentValidation;
using Albelio.Admin.Models.Settings;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;

namespace Albelio.Admin.Validators.Settings
{
    public class StoreInformationSettingsValidator : BaseAlbelioValidator<GeneralCommonSettingsModel.StoreInformationSettingsModel>
    {
        public StoreInformationSettingsValidator(ILocalizationService localizationService)
        {
            // Needs exactly 12 characters: G- followed by 10 letters or digits, so G-ABCDEF1234
            // passes. As with FluentValidation's other built-in checks, a null value passes both
            // rules.
            RuleFor(x => x.GoogleAnalyticsScript)
                .Length(12).WithMessage(localizationService.GetResource("Admin.Configuration.Settings.GoogleAnalytics.LengthError"))
                .Matches("^G-[0-9a-zA-Z]+$").WithMessage(localizationService.GetResource("Admin.Configuration.Settings.GoogleAnalytics.FormatError"));

            // Needs exactly 10 letters or digits with no prefix, so abc123XYZ0 passes and
            // abc-123XYZ fails the pattern.
            RuleFor(x => x.MicrosoftClarityScript)
                .Length(10).WithMessage(localizationService.GetResource("Admin.Configuration.Settings.MicrosoftClarity.LengthError"))
                .Matches("^[0-9a-zA-Z]+$").WithMessage(localizationService.GetResource("Admin.Configuration.Settings.MicrosoftClarity.FormatError"));

        }
    }
}
