/*
 * Requires a section name of at most 100 characters and caps the optional description at 500.
 */
using FluentValidation;
using Albelio.Admin.Models.Questionnaire;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;

namespace Albelio.Admin.Validators.Questionnaires
{
    public class QuestionnaireSectionValidator : BaseAlbelioValidator<QuestionnaireSectionModel>
    {
        public QuestionnaireSectionValidator(ILocalizationService localizationService)
        {
            RuleFor(x => x.SectionName)
                .NotEmpty().WithMessage(localizationService.GetResource("Admin.Questionnaire.SectionName.NotEmpty"))
                    .Length(1, 100).WithMessage(localizationService.GetResource("Admin.Questionnaire.SectionName.LengthError"));

            RuleFor(x => x.Description)
                .Length(0, 500).WithMessage(localizationService.GetResource("Admin.Questionnaire.Description.LengthError"));

        }
    }
}
