/*
 * Validates the payment-info model: SelectedPaymentMethod must be non-null only when
 * IsPaymentMethodUserChoice is true, otherwise any value, including null, is accepted.
 */
using FluentValidation;
using Albelio.Plugin.Payments.OmniKassa.Models;
using Albelio.Services.Localization;

namespace Albelio.Plugin.Payments.OmniKassa.Validators
{
    public class PaymentInfoValidator : AbstractValidator<PaymentInfoModel>
    {
        public PaymentInfoValidator(ILocalizationService localizationService)
        {
			RuleFor(x => x.SelectedPaymentMethod).NotNull()
                .When(y => y.IsPaymentMethodUserChoice)
                .WithMessage(localizationService.GetResource("Plugins.Payments.OmniKassa.PaymentChoice.Required"));
        }
    }
}
