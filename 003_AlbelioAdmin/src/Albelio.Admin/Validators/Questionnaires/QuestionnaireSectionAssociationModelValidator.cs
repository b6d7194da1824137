/*
 * Validates linking a section to a questionnaire: a section id of 0 means none was picked, and the
 * display order must be positive.
 */
using FluentValidation;
using Albelio.Admin.Models.Questionnaire;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;

namespace Albelio.Admin.Validators.Questionnaires
{
    public class QuestionnaireSectionAssociationModelValidator : BaseAlbelioValidator<QuestionnaireSectionAssociationModel>
    { 
        public QuestionnaireSectionAssociationModelValidator(ILocalizationService localizationService)
        {
            RuleFor(x => x.SectionID)
            .NotEqual(0).WithMessage(localizationService.GetResource("Admin.Questionnaire.SectionAssociation.SectionName.Required"));

            RuleFor(x => x.DisplayOrder)
        .NotEmpty().WithMessage(localizationService.GetResource("Admin.Questionnaire.SectionAssociation.DisplayOrder.Required"))
            .GreaterThan(0).WithMessage(localizationService.GetResource("Admin.Questionnaire.SectionAssociation.DisplayOrder.GreaterThanZero"));
        }
    }
}
