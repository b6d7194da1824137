/*
 * Checks an admin question-answer model before it is saved. It validates the answer text, the
 * optional user-input label and the display order. Every message is looked up once through the
 * localization service when the validator is built. The answer-text check depends on the question
 * type, and the label check depends on HasUserInput.
 */
using FluentValidation;
using Albelio.Admin.Models.Questionnaire;
using Albelio.Core.Domain.Questionnaire;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;

namespace Albelio.Admin.Validators.Questionnaires
{
    public class QuestionAnswerValidator : BaseAlbelioValidator<QuestionAnswerModel>
    {
        public QuestionAnswerValidator(ILocalizationService localizationService)
        {
            //Is Question Type supporting rule
            RuleFor(x => x.AnswerText)
            .NotEmpty()
            .WithMessage(localizationService.GetResource("Admin.Questionnaire.QuestionAnswer.AnswerText.NotEmpty"))
            .When(x => x.QuestionType != QuestionTypes.Numeric && x.QuestionType != QuestionTypes.MultiChoice)
            //length rule
            .Length(0, 100)
            .WithMessage(localizationService.GetResource("Admin.Questionnaire.QuestionAnswer.AnswerText.LengthError"));


            // User input label not empty rule depending on has user input settings
            RuleFor(x => x.UserInputLabel)
                    .NotEmpty().WithMessage(localizationService.GetResource("Admin.Questionnaire.QuestionAnswer.UserInputLabel.NotEmpty"))
                    .When(x => x.HasUserInput);

            RuleFor(x => x.UserInputLabel)
                .Length(1, 100).WithMessage(localizationService.GetResource("Admin.Questionnaire.QuestionAnswer.UserInputLabel.LengthError"));


            RuleFor(x => x.DisplayOrder)
                .NotEmpty().WithMessage(localizationService.GetResource("Admin.Questionnaire.QuestionAnswer.DisplayOrder.NotEmpty"))
                    .GreaterThan(0).WithMessage(localizationService.GetResource("Admin.Questionnaire.QuestionAnswer.DisplayOrder.GreaterThanZero"));
        }
    }
}
