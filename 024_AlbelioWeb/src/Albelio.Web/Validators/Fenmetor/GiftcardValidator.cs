/*
 * Validates the e-gift card form. A card type must be chosen, the value is required only for
 * by-value cards, and the recipient name, email and delivery time must all be filled.
 */
using FluentValidation;
using Albelio.Core.Domain.Catalog;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;
using Albelio.Web.Models.Fenmetor.Giftcards;

namespace Albelio.Web.Validators.Fenmetor
{
	public class GiftcardValidator : BaseAlbelioValidator<GiftcardViewModel>
	{
		public GiftcardValidator(ILocalizationService localizationService)
		{
			// -1 is the value the validator treats as "no type selected."
			RuleFor(x => x.GiftCardTypeId).NotEqual(-1).WithMessage("Please select E-gift card type");
			// For other card types, GiftcardValue may stay 0 without failing validation.
			RuleFor(x => x.GiftcardValue).NotEmpty().When(x => x.GiftCardTypeId == (int)GiftCardType.ByValue).WithMessage("Required");
			RuleFor(x => x.RecipientName).NotEmpty().WithMessage("Required");
			// StopOnFirstFailure skips the email format check once the field is empty, so only one
			// error shows. WithMessage applies only to the EmailAddress check.
			RuleFor(x => x.RecipientEmail).Cascade(CascadeMode.StopOnFirstFailure).NotEmpty().EmailAddress().WithMessage("Required");
			// The default DateTime value counts as empty and fails this rule.
			RuleFor(x => x.DeliveryTime).NotEmpty().WithMessage("Required");
		}
	}
}
