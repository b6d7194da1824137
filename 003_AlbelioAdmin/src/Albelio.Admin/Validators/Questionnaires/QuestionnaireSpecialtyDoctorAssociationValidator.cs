/*
 * Makes sure a questionnaire is assigned to at least one specialty and at least one doctor unless
 * the matching "all" flag is set. The two rules run independently of each other.
 */
using FluentValidation;
using Albelio.Admin.Models.Questionnaire;
using Albelio.Services.Localization;
using Albelio.Web.Framework.Validators;

namespace Albelio.Admin.Validators.Questionnaires
{
    public class QuestionnaireSpecialtyDoctorAssociationValidator : BaseAlbelioValidator<QuestionnaireSpecialtyDoctorAssociationModel>
    {
        public QuestionnaireSpecialtyDoctorAssociationValidator(ILocalizationService localizationService)
        {
            RuleFor(x => x.SelectedSpecialties)
                .NotEmpty()
                .WithMessage(localizationService.GetResource("Admin.Questionnaire.SpecialtyDoctors.Specialties.Required"))
                .When(s => s.AllSpecialties == false);

            RuleFor(x => x.SelectedDoctors)
                .NotEmpty()
                .WithMessage(localizationService.GetResource("Admin.Questionnaire.SpecialtyDoctors.Doctors.Required"))
                .When(s => s.AllDoctors == false);
        }
    }
}
