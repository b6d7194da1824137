/*
 * Validates the admin edit form for an online nutritionist. Name, email and country are always
 * checked, and so is the phone format. The phone becomes required only when the customer settings
 * both enable and require it. Activating the profile adds a picture, an about text and at least
 * one session type. It also needs at least one spoken language when the practitioner settings
 * enable language selection.
 */
using System.Linq;
using FluentValidation;
using Albelio.Admin.Models.OnlineNutritionists;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;

namespace Albelio.Admin.Validators.OnlineNutritionist
{
    public class OnlineNutritionistDetailsValidator : BaseAlbelioValidator<OnlineNutritionistDetailsModel>
    {
        #region Constructor

        public OnlineNutritionistDetailsValidator(ILocalizationService localizationService, CustomerSettings customerSettings,
            OnlinePractitionerSettings onlinePractitionerSettings)
        {
            RuleFor(x => x.FirstName).NotEmpty().WithMessage(localizationService.GetResource("admin.onlinenutritionist.edit.error.firstname"));
            RuleFor(x => x.LastName).NotEmpty().WithMessage(localizationService.GetResource("admin.onlinenutritionist.edit.error.lastname"));
            RuleFor(x => x.CustomerEmail).Cascade(CascadeMode.StopOnFirstFailure)
                        .NotEmpty().WithMessage(localizationService.GetResource("admin.onlinenutritionist.edit.error.email"))
                        .EmailAddress().WithMessage(localizationService.GetResource("admin.onlinenutritionist.edit.error.email"));
            // Null passes this pattern, so on its own it checks only format: an optional plus,
            // seven or more digits and an optional extension.
            RuleFor(x => x.Phone).Matches(@"^\+?([0-9]{7,})(?:\s*(?:#|x\.?|ext\.?|extension)\s*(\d+))?$")
                        .WithMessage(localizationService.GetResource("Account.Fields.Phone.NotValid"));

            // The settings are read once while the validator is built, so whether this rule exists
            // depends on their values at construction time, not at validation time.
            if (customerSettings.PhoneRequired && customerSettings.PhoneEnabled)
            {
                RuleFor(x => x.Phone).NotEmpty().WithMessage(localizationService.GetResource("Admin.Customers.Customers.Fields.Phone.Required"));
            }

            When(x => x.Active, () =>
            {
                RuleFor(x => x.PictureId).GreaterThan(0).WithMessage(localizationService.GetResource("admin.onlinenutritionist.edit.error.picture"));
                RuleFor(x => x.About).NotEmpty().WithMessage(localizationService.GetResource("admin.onlinenutritionist.edit.error.about"));
                RuleFor(x => x.SelectedOnlineNutritionistSessionTypeIds.Count).GreaterThan(0)
                .WithMessage(localizationService.GetResource("admin.onlinenutritionist.edit.error.sessiontypes"));
            });

            // Only the value zero fails; any other identifier, including a negative one, passes.
            RuleFor(x => x.CountryID).NotEqual(0).WithMessage(localizationService.GetResource("Account.Fields.Country.Required"));

            // Null, or any text of up to 80 characters, passes; 81 characters fails.
            RuleFor(x => x.SmallDescription).Length(0, 80).WithMessage(localizationService.GetResource("Admin.OnlineNutritionist.SmallDescription.MaxLengthError"));

            When(x => x.Active && onlinePractitionerSettings.ChooseSpokenLanguagesEnabled, () =>
            {
                // The lambda checks for null, so a missing list and an empty one both produce the
                // spoken-language error.
                RuleFor(x => x.SelectedLanguagesIds).Must(x => x != null && x.Any()).WithMessage(localizationService.GetResource("Admin.OnlineNutritionist.Language.SpokenLanguage.Error"));
            });
        }

        #endregion
    }
}
