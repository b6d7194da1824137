/*
 * Checks the OmniKassa admin configuration model with FluentValidation, each failure message being
 * looked up from the localization service once, when the validator is built. InterfaceVersion and
 * at least one checked payment brand are required in every case; TestMode then picks which
 * connection fields must be present: the live URL, secret key, key version, merchant id and both
 * return URLs when off, or only the test URL when on.
 */
using FluentValidation;
using Albelio.Plugin.Payments.OmniKassa.Models;
using Albelio.Services.Localization;

namespace Albelio.Plugin.Payments.OmniKassa.Validators
{
    public class ConfigurationValidator : AbstractValidator<ConfigurationModel>
    {
        public ConfigurationValidator(ILocalizationService localizationService)
        {
			RuleFor(config => config.InterfaceVersion)
				.NotNull()
				.WithMessage(localizationService.GetResource("Plugins.Payments.OmniKassa.Admin.InterfaceVersion.Required"));

			// An empty list gives Count 0 and fails; one checked brand, Count 1, passes.
			RuleFor(config => config.CheckedPaymentMeanBrandList.Count)
				.GreaterThanOrEqualTo(1)
				.WithMessage(localizationService.GetResource("Plugins.Payments.OmniKassa.Admin.CheckedPaymentMeanBrandList.Count"));

			// NotNull only rejects null, so an empty string still passes these checks.
			When(config => config.TestMode == false, () =>
			{
				RuleFor(config => config.OmniKassaUrl)
					.NotNull()
					.WithMessage(localizationService.GetResource("Plugins.Payments.OmniKassa.Admin.URL.Required"));

				RuleFor(config => config.SecretKey)
					.NotNull()
					.WithMessage(localizationService.GetResource("Plugins.Payments.OmniKassa.Admin.SecretKey.Required"));

				RuleFor(config => config.SecretKeyVersion)
					.NotNull()
					.WithMessage(localizationService.GetResource("Plugins.Payments.OmniKassa.Admin.SecretKeyVersion.Required"));

				RuleFor(config => config.MerchantId)
					.NotNull()
					.WithMessage(localizationService.GetResource("Plugins.Payments.OmniKassa.Admin.MerchantID.Required"));

				RuleFor(config => config.NormalReturnUrl)
					.NotNull()
					.WithMessage(localizationService.GetResource("Plugins.Payments.OmniKassa.Admin.ReturnURL.Required"));

				RuleFor(config => config.AutomaticResponseUrl)
					.NotNull()
					.WithMessage(localizationService.GetResource("Plugins.Payments.OmniKassa.Admin.AutomaticResponseURL.Required"));
			});

			When(config => config.TestMode == true, () =>
			{
				RuleFor(config => config.TestOmniKassaUrl)
					.NotNull()
					.WithMessage(localizationService.GetResource("Plugins.Payments.OmniKassa.Admin.TestURL.Required"));
			});
        }
    }
}
