/*
 * Validates a payment confirmation: the amount must be positive and the payment date set.
 */
using FluentValidation;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;
using Albelio.Web.Models.Fenmetor;

namespace Albelio.Web.Validators.Fenmetor
{
	public class ConfirmPaymentValidator: BaseAlbelioValidator<ConfirmPaymentModel>
	{
		public ConfirmPaymentValidator(ILocalizationService localizationService)
		{
			// NotEmpty on a decimal fails only for 0. A negative value such as -5 passes this rule
			// but fails the next one.
			RuleFor(x => x.Amount).NotEmpty().WithMessage("Required");
			RuleFor(x => x.Amount).Must(x=>x>0).WithMessage("Required");
			// NotEmpty rejects the default DateTime value, so an unparsed or missing date is
			// caught here.
			RuleFor(x => x.ConfirmPaymentDate).NotEmpty().WithMessage("Required");
		}
	}
}
