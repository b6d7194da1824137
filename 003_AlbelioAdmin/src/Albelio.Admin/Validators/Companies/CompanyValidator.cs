/*
 * Validates a company form model with FluentValidation: the name, MobilePay signature and
 * MobilePay folder name are required and have a length cap, while details only have a length cap.
 * Message texts are fetched from the localization service once, when the constructor builds the
 * rules.
 */
using FluentValidation;
using Albelio.Admin.Models.Company;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;

namespace Albelio.Admin.Validators.Companies
{
    public class CompanyValidator : BaseAlbelioValidator<CompanyModel>
    {
        public CompanyValidator(ILocalizationService localizationService)
        {
            // Each WithMessage applies to the validator just before it, so a blank name reports
            // the required text and a 101-character name reports the length text.
            RuleFor(x => x.Name).NotEmpty().WithMessage(localizationService.GetResource("Admin.Companies.Name.Required")).Length(1, 100).WithMessage(localizationService.GetResource("Admin.Companies.Name.Maxlength.Error"));

            // Details has no NotEmpty rule, so only the length bound applies, and an empty string
            // (length 0) falls below the minimum of 1.
            RuleFor(x => x.Details).Length(1, 1000).WithMessage(localizationService.GetResource("Admin.Companies.Details.MaxLength.Error"));

            //MobilePaySignature shouldn't be longer than 25 characters and shouldn't be empty
            RuleFor(x => x.MobilePaySignature).NotEmpty().WithMessage(localizationService.GetResource("Admin.Companies.MobilePaySignature.Required")).Length(1, 25).WithMessage(localizationService.GetResource("Admin.Companies.MobilePaySignature.MaxLength.Error"));

            //MobilePayFolderName shouldn't be longer than 100 characters and shouldn't be empty
            RuleFor(x => x.MobilePayFolderName).NotEmpty().WithMessage(localizationService.GetResource("Admin.Companies.MobilePayFolderName.Required")).Length(1, 100).WithMessage(localizationService.GetResource("Admin.Companies.MobilePayFolderName.MaxLength.Error"));
        }
    }
}
