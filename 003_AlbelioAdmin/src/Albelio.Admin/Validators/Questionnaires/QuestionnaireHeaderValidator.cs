/*
 * Declares FluentValidation rules for the questionnaire header form, with each error message
 * looked up from localization resources once, when the validator is constructed. Name and type are
 * required and description length is capped. The issue obligation type becomes required only for
 * consultation questionnaires.
 */
using FluentValidation;
using Albelio.Admin.Models.Questionnaire;
using Albelio.Core.Domain.Questionnaire;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;

namespace Albelio.Admin.Validators.Questionnaires
{
    public class QuestionnaireHeaderValidator : BaseAlbelioValidator<QuestionnaireHeaderModel>
    {
        public QuestionnaireHeaderValidator(ILocalizationService localizationService)
        {

            // NotEmpty rejects null, empty and whitespace-only names, and Length(1, 100) rejects a
            // 101-character name.
            RuleFor(x => x.QuestionnaireName)
            .NotEmpty().WithMessage(localizationService.GetResource("Admin.Questionnaire.Name.Required"))
            .Length(1, 100).WithMessage(localizationService.GetResource("Admin.Questionnaire.Name.TooLong"));

            RuleFor(x => x.QuestionnaireTypeId)
                .NotNull().WithMessage(localizationService.GetResource("Admin.Questionnaire.Type.Required"));

            RuleFor(x => x.Description)
                .Length(0, 500).WithMessage(localizationService.GetResource("Admin.Questionnaire.Description.TooLong"));

            // IssueObligationTypeId resource rule
            When(x => x.QuestionnaireTypeId == (int)QuestionnaireTypes.Consultation, () =>
            {
                // Registered inside the When, so it runs only when QuestionnaireTypeId equals
                // Consultation cast to int. Other types may leave this value null.
                RuleFor(x => x.IssueObligationTypeId)
                    .NotNull().WithMessage(localizationService.GetResource("Admin.Questionnaire.IssueObligationType.Required"));
            });
        }

    }
}
