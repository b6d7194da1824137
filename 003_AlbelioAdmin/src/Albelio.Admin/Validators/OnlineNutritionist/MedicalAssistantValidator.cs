/*
 * Enforces all-or-nothing entry of a medical assistant's contact details. Each of first name, last
 * name, email and phone becomes required only when at least one of the other three is non-empty. A
 * model with all four empty therefore passes, while filling any one makes the rest mandatory.
 * Email must also be a valid address, and phone may hold only digits, '-', '+' and spaces.
 */
using System.Linq;
using FluentValidation;
using Albelio.Admin.Models.OnlineNutritionists;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;

namespace Albelio.Admin.Validators.OnlineNutritionist
{
    public class MedicalAssistantValidator : BaseAlbelioValidator<MedicalAssistantModel>
    {
        public MedicalAssistantValidator(ILocalizationService localizationService)
        {
            When(x => !string.IsNullOrEmpty(x.LastName) || !string.IsNullOrEmpty(x.Email) || !string.IsNullOrEmpty(x.Phone), () =>
            {
                RuleFor(x => x.FirstName).NotEmpty().WithMessage(localizationService.GetResource("Admin.OnlineNutritionist.MedicalAssistant.FirstName.Required"));
            });

            When(x => !string.IsNullOrEmpty(x.FirstName) || !string.IsNullOrEmpty(x.Email) || !string.IsNullOrEmpty(x.Phone), () =>
            {
                RuleFor(x => x.LastName).NotEmpty().WithMessage(localizationService.GetResource("Admin.OnlineNutritionist.MedicalAssistant.LastName.Required"));
            });

            When(x => !string.IsNullOrEmpty(x.FirstName) || !string.IsNullOrEmpty(x.LastName) || !string.IsNullOrEmpty(x.Phone), () =>
            {
                // Stopping on the first failure means an empty email yields one message instead of
                // also failing the address check; both checks use the same resource text.
                RuleFor(x => x.Email).Cascade(CascadeMode.StopOnFirstFailure)
                                     .NotEmpty().WithMessage(localizationService.GetResource("Admin.OnlineNutritionist.MedicalAssistant.Email.Required"))
                                     .EmailAddress().WithMessage(localizationService.GetResource("Admin.OnlineNutritionist.MedicalAssistant.Email.Required"));
            });

            When(x => !string.IsNullOrEmpty(x.FirstName) || !string.IsNullOrEmpty(x.LastName) || !string.IsNullOrEmpty(x.Email), () =>
            {
                // Because the cascade stops after NotEmpty, the character check never sees a null
                // phone. For example, "+1 555-0100" passes, while "555.0100" fails on the dot.
                RuleFor(x => x.Phone).Cascade(CascadeMode.StopOnFirstFailure)
                                     .NotEmpty().WithMessage(localizationService.GetResource("Admin.OnlineNutritionist.MedicalAssistant.Phone.Required"))
                                     .Must(phone => phone.All(c => char.IsDigit(c) || c.Equals('-') || c.Equals('+') || c.Equals(' ')))
                                                      .WithMessage(localizationService.GetResource("Admin.OnlineNutritionist.MedicalAssistant.Phone.Required"));
            });
        }
    }
}
