/*
 * Validates the custom campaign edit form, with error messages taken from the localization service
 * when the validator is built.
 */
using FluentValidation;
using Albelio.Admin.Models.CustomCampaign;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;

namespace Albelio.Admin.Validators.Campaign
{
    public class EditCustomCampaignValidator : BaseAlbelioValidator<EditCustomCampaignModel>
    {
        public EditCustomCampaignValidator(ILocalizationService localizationService)
        {
            // Name must be present and 1 to 100 characters long; each failing check has its own
            // message.
            RuleFor(x => x.Name).NotEmpty().WithMessage(localizationService.GetResource("Admin.Campaigns.Name.Required")).Length(1, 100).WithMessage(localizationService.GetResource("Admin.Campaigns.Name.Limit"));
            RuleFor(x => x.StartDate).NotEmpty().WithMessage(localizationService.GetResource("Admin.Campaigns.Start.Date.Required"));
            RuleFor(x => x.EndDate).NotEmpty().WithMessage(localizationService.GetResource("Admin.Campaigns.End.Date.Required"));

            // AllSpecialities must not be null; the discount rules below apply only when it is
            // true.
            RuleFor(x => x.AllSpecialities).NotNull().WithMessage(localizationService.GetResource("Admin.Campaigns.All.Specialities.Not.Null"));

            //Procentual Discount & Valoric Discount Error Messages
            RuleFor(x => x.ProcentualDiscount).NotEmpty().When(x => x.ValoricDiscount == null && x.AllSpecialities == true).WithMessage(localizationService.GetResource("Admin.Campaigns.Procentual.Discount.Required"));
            // Together with the rule above, when AllSpecialities is true at least one discount
            // must be given: with both null both rules fail, and when it is false neither is
            // checked.
            RuleFor(x => x.ValoricDiscount).NotEmpty().When(x => x.ProcentualDiscount == null && x.AllSpecialities == true).WithMessage(localizationService.GetResource("Admin.Campaigns.Valoric.Discount.Required"));
        }
    }
}
