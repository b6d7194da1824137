/*
 * Seeds the questionnaire, company, FAQ and vital parameter pages at installation. It inserts one
 * QuestionType row for every QuestionTypes enum member and one QuestionnaireType row for every
 * QuestionnaireTypes member. It also writes two integer input limits as settings and adds English
 * locale string resources for language id 1. The type repositories are resolved from EngineContext
 * when the method runs, while settings and resources go through _settingService and
 * _localizationService. Nothing checks for rows or keys already present, so a second call inserts
 * a second set.
 */
using System;
using Albelio.Core.Data;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Questionnaire;
using Albelio.Core.Infrastructure;

namespace Albelio.Web.Infrastructure.Installation
{
    public partial class InstallationService
    {
        /// <summary>
        /// What the questionnaire, company, FAQ and vital parameter pages need on a fresh installation: the question
        /// and questionnaire types (a question's type id is its QuestionTypes value), the default input limits of
        /// answers and the English messages of the pages' validators and refusals
        /// </summary>
        protected virtual void InstallQuestionnairesData()
        {
            // Enum.GetValues lists members in ascending order of their underlying values, and rows
            // are inserted in that order. If the table numbers new rows 1, 2, 3 in insert order,
            // ids match the enum values only when those values also run 1, 2, 3 without gaps. For
            // example, an enum starting at 0 would give every row an id one above its value.
            var questionTypes = EngineContext.Current.Resolve<IRepository<QuestionType>>();
            // Name and SystemName both take the member's name from ToString, so renaming a member
            // changes the stored text on later installs.
            foreach (QuestionTypes type in Enum.GetValues(typeof(QuestionTypes)))
                questionTypes.Insert(new QuestionType { Name = type.ToString(), SystemName = type.ToString() });
            // Questionnaire types follow the same rule as question types: one row per member,
            // inserted in ascending value order, with both names taken from the member's name.
            var questionnaireTypes = EngineContext.Current.Resolve<IRepository<QuestionnaireType>>();
            foreach (QuestionnaireTypes type in Enum.GetValues(typeof(QuestionnaireTypes)))
                questionnaireTypes.Insert(new QuestionnaireType { Name = type.ToString(), SystemName = type.ToString() });

            // Both limits are stored as int, the type of the literal passed to the generic
            // SetSetting. The messages below quote their own numbers and are not built from these
            // settings, so changing 500 or 1000 here leaves the texts unchanged.
            _settingService.SetSetting("admin.questionanswer.text.maxvalue", 500);
            // This is a separate key, independent of the answer text limit above.
            _settingService.SetSetting("onlinepractitionersettings.medicaldocumentinputcharacterlimit", 1000);

            // Each pair becomes one resource with LanguageId fixed at 1, inserted one call at a
            // time through the localization service in list order. Different keys may share a
            // text: both type selectors read 'Choose a type', and both 'All' filters read 'All'.
            // Even so, no key is listed twice, since a repeated key would add a second resource
            // under the same name.
            foreach (var (name, value) in new[]
            {
                ("Admin.Questionnaire.QuestionText.NotEmpty", "The question's text is required."),
                ("Admin.Questionnaire.QuestionText.LengthError", "The question's text has at most 500 characters."),
                ("Admin.Questionnaire.QuestionTitle.LengthError", "The title has at most 100 characters."),
                ("Admin.Questionnaire.QuestionType.Required", "The question's type is required."),
                ("Admin.Questionnaire.QuestionAnswer.AnswerText.NotEmpty", "The answer's text is required."),
                ("Admin.Questionnaire.QuestionAnswer.AnswerText.LengthError", "The answer's text has at most 100 characters."),
                ("Admin.Questionnaire.QuestionAnswer.UserInputLabel.NotEmpty", "The input's label is required."),
                ("Admin.Questionnaire.QuestionAnswer.UserInputLabel.LengthError", "The input's label has at most 100 characters."),
                ("Admin.Questionnaire.QuestionAnswer.DisplayOrder.NotEmpty", "The display order is required."),
                ("Admin.Questionnaire.QuestionAnswer.DisplayOrder.GreaterThanZero", "The display order is greater than zero."),
                ("Admin.Questionnaire.QuestionSection.QuestionId.NotEmpty", "Choose a question."),
                ("Admin.Questionnaire.SectionName.NotEmpty", "The section's name is required."),
                ("Admin.Questionnaire.SectionName.LengthError", "The section's name has at most 100 characters."),
                ("Admin.Questionnaire.Description.LengthError", "The description has at most 500 characters."),
                ("Admin.Questionnaire.Name.Required", "The questionnaire's name is required."),
                ("Admin.Questionnaire.Name.TooLong", "The questionnaire's name has at most 100 characters."),
                ("Admin.Questionnaire.Type.Required", "The questionnaire's type is required."),
                ("Admin.Questionnaire.Description.TooLong", "The description has at most 500 characters."),
                ("Admin.Questionnaire.IssueObligationType.Required", "Choose whether the questionnaire is required."),
                ("Admin.Questionnaire.SectionAssociation.SectionName.Required", "Choose a section."),
                ("Admin.Questionnaire.SectionAssociation.DisplayOrder.Required", "The display order is required."),
                ("Admin.Questionnaire.SectionAssociation.DisplayOrder.GreaterThanZero", "The display order is greater than zero."),
                ("Admin.Questionnaire.SpecialtyDoctors.Specialties.Required", "Choose a specialty, or all specialties."),
                ("Admin.Questionnaire.SpecialtyDoctors.Doctors.Required", "Choose a specialist, or all specialists."),
                ("Admin.Questionnaire.MedicalDocument.UniqueName.Error", "A medical document with this name already exists."),
                ("QuestionnaireName.Restrictions.Dot", "The questionnaire's name cannot hold a dot."),
                ("Admin.Questionnaire.ActivateQuestion.AnswersRestriction", "A question is made active once it has an active answer."),
                ("Admin.Questionnaire.QuestionSection.ActiveError", "A section is made active once it has an active question."),
                ("Admin.Questionnaire.ActivateQuestionnaire.SectionsRestriction", "A questionnaire is made active once it has an active section."),
                ("Admin.Questionnaire.ActivateQuestionnaire.AssociationsRestriction", "A questionnaire of this type is made active once it is limited to specialties and specialists."),
                ("Admin.Questionnaire.EnableMedicalReport.Restriction", "Another medical report questionnaire is active."),
                ("Admin.Companies.Name.Required", "The company's name is required."),
                ("Admin.Companies.Name.Maxlength.Error", "The company's name has at most 100 characters."),
                ("Admin.Companies.Details.MaxLength.Error", "The details have at most 1000 characters."),
                ("Admin.Companies.MobilePaySignature.Required", "The MobilePay signature is required."),
                ("Admin.Companies.MobilePaySignature.MaxLength.Error", "The MobilePay signature has at most 25 characters."),
                ("Admin.Companies.MobilePayFolderName.Required", "The MobilePay folder name is required."),
                ("Admin.Companies.MobilePayFolderName.MaxLength.Error", "The MobilePay folder name has at most 100 characters."),
                ("Admin.Company.Delete.NotAllowed", "The company has specialists and cannot be deleted."),
                ("Admin.FrequentlyAskedQuestion.Question.Required", "The question is required."),
                ("Admin.FrequentlyAskedQuestion.Answer.Required", "The answer is required."),
                ("Admin.Standard.Parameters.Fields.Name.Required", "The parameter's name is required."),
                ("Admin.Standard.Parameters.Fields.Name.Length.Error", "The parameter's name has at most 50 characters."),
                ("Admin.Standard.Parameters.Fields.MeasureUnit.Required", "The unit of measure is required."),
                ("Admin.Standard.Parameters.Fields.MeasureUnit.Length.Error", "The unit of measure has at most 50 characters."),
                ("standard.param.warning", "A standard parameter with this name already exists."),
                ("Questionnaire.Question.Status.All", "All"), ("Questionnaire.Question.Type.All", "All"),
                ("Questionnaire.Question.Type.Select", "Choose a type"), ("Questionnaire.Questionnaire.Type.Select", "Choose a type"),
                ("Common.SelectList.Options.Default", "Choose"), ("Admin.Questionnaire.QuestionSection.Select", "Choose a question"),
                ("Questionnaire.SectionAssociation.Select", "Choose a section"),
                ("Admin.Questionnaire.SpecialtyDoctors.AllSpecialties", "all specialties"), ("Admin.Questionnaire.SpecialtyDoctors.AllDoctors", "all specialists")
            })
                _localizationService.InsertLocaleStringResource(new LocaleStringResource { LanguageId = 1, ResourceName = name, ResourceValue = value });
        }
    }
}
