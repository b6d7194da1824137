/*
 * Validates a location entered in the admin. Name and address are required and have upper length
 * caps. The phone number is optional, but when it is supplied it must be at most 15 characters and
 * match a digit-based pattern.
 */
using FluentValidation;
using Albelio.Admin.Models.OnlineNutritionists;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;

namespace Albelio.Admin.Validators.OnlineNutritionist
{
    public class LocationValidatior : BaseAlbelioValidator<LocationModel>
    {
        public LocationValidatior(ILocalizationService localizationService)
        {
            RuleFor(x => x.Name).NotEmpty().WithMessage(localizationService.GetResource("common.fields.required")).Length(1, 150).WithMessage(localizationService.GetResource("common.text.maxlength.reached"));
            RuleFor(x => x.Address).NotEmpty().WithMessage(localizationService.GetResource("common.fields.required"));
            // A null address fails only the NotEmpty rule above, because Length passes null; this
            // separate rule caps a present address at 500 characters and has its own message.
            RuleFor(x => x.Address).Length(1, 500).WithMessage(localizationService.GetResource("Location.Address.TooLong"));
            // A null phone passes both phone rules, but an empty string fails both. The regex
            // takes an optional leading plus, at least seven digits, then an optional extension
            // such as "x12" or "ext. 12", so "+4412345678 x12" (15 characters) passes.
            RuleFor(x => x.PhoneNumber).Length(1, 15).WithMessage(localizationService.GetResource("Location.PhoneNumber.TooLong"));
            RuleFor(x => x.PhoneNumber).Matches(@"^\+?([0-9]{7,})(?:\s*(?:#|x\.?|ext\.?|extension)\s*(\d+))?$")
                      .WithMessage(localizationService.GetResource("Location.PhoneNumber.NotValid"));
        }
    }
}
