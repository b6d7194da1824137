/*
 * Validates a question's placement in a section: a question must be chosen, and its display order
 * must be positive. The order messages reuse the answer validator's resource keys.
 */
using FluentValidation;
using Albelio.Admin.Models.Questionnaire;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;

namespace Albelio.Admin.Validators.Questionnaires
{
    public class QuestionSectionValidator : BaseAlbelioValidator<QuestionSectionModel>
    {
        public QuestionSectionValidator(ILocalizationService localizationService)
        {
            RuleFor(x => x.QuestionId)
                .NotEqual(0).WithMessage(localizationService.GetResource("Admin.Questionnaire.QuestionSection.QuestionId.NotEmpty"));

            RuleFor(x => x.DisplayOrder)
                    .NotEmpty().WithMessage(localizationService.GetResource("Admin.Questionnaire.QuestionAnswer.DisplayOrder.NotEmpty"))
                        .GreaterThan(0).WithMessage(localizationService.GetResource("Admin.Questionnaire.QuestionAnswer.DisplayOrder.GreaterThanZero"));
        }
    }
}
