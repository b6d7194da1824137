/*
 * Requires question text of up to 500 characters, limits the optional title to 100 and requires a
 * question type.
 */
using FluentValidation;
using Albelio.Admin.Models.Questionnaire;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;

namespace Albelio.Admin.Validators.Questionnaires
{
    public class QuestionValidator : BaseAlbelioValidator<QuestionModel>
    {
        public QuestionValidator(ILocalizationService localizationService)
        {
            RuleFor(x => x.QuestionText)
                .NotEmpty().WithMessage(localizationService.GetResource("Admin.Questionnaire.QuestionText.NotEmpty"))
                    .Length(1, 500).WithMessage(localizationService.GetResource("Admin.Questionnaire.QuestionText.LengthError"));


            RuleFor(x => x.TitleText)
                .Length(0, 100).WithMessage(localizationService.GetResource("Admin.Questionnaire.QuestionTitle.LengthError"));

            RuleFor(x => x.QuestionTypeId)
             .NotEqual(0).WithMessage(localizationService.GetResource("Admin.Questionnaire.QuestionType.Required"));
        }
    }
}
