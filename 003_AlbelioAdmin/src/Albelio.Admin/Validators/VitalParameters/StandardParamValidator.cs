/*
 * Validates a standard vital parameter form. Name and measure unit are both required and limited
 * to 50 characters, with localized messages fetched once in the constructor.
 */
using FluentValidation;
using Albelio.Admin.Models.VitalParameters;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;

namespace Albelio.Admin.Validators.VitalParameters
{
    public class StandardParamValidator : BaseAlbelioValidator<StandardParamModel>
    {
        /// <summary>
        /// For both properties, an empty string fails NotEmpty and is also below the minimum of
        /// Length(1, 50). A 51-character value passes NotEmpty and fails only the length rule.
        /// </summary>
        public StandardParamValidator(ILocalizationService localizationService)
        {
            //info: we cannot use [Required] in models, and we need to support localization of error messages

            //name
            RuleFor(x => x.Name)
                .NotEmpty().WithMessage(localizationService.GetResource("Admin.Standard.Parameters.Fields.Name.Required"))
                .Length(1, 50).WithMessage(localizationService.GetResource("Admin.Standard.Parameters.Fields.Name.Length.Error"));

            //unit
            RuleFor(x => x.MeasureUnit)
                .NotEmpty().WithMessage(localizationService.GetResource("Admin.Standard.Parameters.Fields.MeasureUnit.Required"))
                .Length(1, 50).WithMessage(localizationService.GetResource("Admin.Standard.Parameters.Fields.MeasureUnit.Length.Error"));
        }
    }
}
