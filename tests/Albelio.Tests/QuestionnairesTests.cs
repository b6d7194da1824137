/*
 * Exercises the questionnaire admin controller through form posts, each in its own request scope,
 * and checks the results through the controller's grid searches or directly through the
 * questionnaire service. The helpers chain these posts into the steps an admin takes by hand. A
 * question needs an active answer before it can be made active, a section needs an active
 * question, and a questionnaire needs an active section, so the helpers must run in that order.
 * Lookups by search term expect exactly one match, so each test uses its own texts. Several tests
 * also show that making an item inactive spreads upward to the sections and questionnaires that
 * hold it.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using Albelio.Admin.Controllers;
using Albelio.Admin.Models.Questionnaire;
using Albelio.Core.Data;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Questionnaire;
using Albelio.Services.Questionnaire;
using Albelio.Web.Framework.Kendoui;
using Autofac;
using Xunit;

namespace Albelio.Tests
{
    /// <summary>
    /// The questionnaires' admin pages: questions and answers, sections, questionnaires, their sections, specialties and specialists
    /// </summary>
    public class QuestionnairesTests
    {
        /// <summary>
        /// Parses the url-encoded form with the specialists tests' helper and posts it to the named
        /// action; id becomes the route id that the edit actions take. The scope is disposed as
        /// soon as the result returns, so callers only read the result.
        /// </summary>
        private static ActionResult Post(string action, string form, object id = null)
        {
            using (var scope = Program.BeginRequest())
                return Program.Post<QuestionnaireAdministrationController>(scope, action, SpecialistsTests.Form(form), id);
        }

        /// <summary>
        /// Reads through the service in a fresh scope, after the scopes of the earlier posts have
        /// ended.
        /// </summary>
        private static T Get<T>(Func<IQuestionnaireService, T> get)
        {
            using (var scope = Program.BeginRequest())
                return get(scope.Resolve<IQuestionnaireService>());
        }

        /// <summary>
        /// Asks for one page of up to 100 rows and unwraps the grid rows from the JSON result; any
        /// rows past 100 would not be seen.
        /// </summary>
        private static T[] Grid<T>(string action, string form) =>
            ((DataSourceResult)((JsonResult)Post(action, "Page=1&PageSize=100&" + form)).Data).Data.Cast<T>().ToArray();

        private static int Question(string text, QuestionTypes type)
        {
            Post("CreateQuestion", $"Id=0&QuestionText={text}&QuestionTypeId={(int)type}&save=save");
            // The create post does not return the new id, so the question is found by searching
            // for its text; Single throws if the text matches no question or more than one.
            return Grid<QuestionGridModel>("QuestionListSearch", "SearchTerm=" + text).Single().Id;
        }

        /// <summary>
        /// Answers are posted as multi-choice with display order 1, and are active unless told
        /// otherwise.
        /// </summary>
        private static void Answer(int questionId, string text, bool active = true) =>
            Post("AddAnswerToQuestion", $"Id=0&QuestionId={questionId}&QuestionType=MultiChoice&AnswerText={text}&DisplayOrder=1&IsActive={active}&save=save");

        /// <summary>
        /// Makes a question active by re-posting its text with IsActive=true; the flag only sticks
        /// when the question already has an active answer.
        /// </summary>
        private static void Activate(int questionId, string text) =>
            Post("EditQuestion", $"Id={questionId}&QuestionText={text}&QuestionTypeId={(int)QuestionTypes.MultiChoice}&IsActive=true&save=save", questionId);

        /// <summary>An active section holding an active question with an answer; the section's id</summary>
        private static int ActiveSection(string name)
        {
            var question = Question("Q of " + name, QuestionTypes.MultiChoice);
            Answer(question, "Yes");
            // The answer must already exist at this step, or the question stays inactive.
            Activate(question, "Q of " + name);
            Post("CreateQuestionnaireSection", $"Id=0&SectionName={name}&save=save");
            var section = Grid<QuestionnaireSectionHeaderGridModel>("QuestionnaireSectionListSearch", "SearchText=" + name).Single().Id;
            Post("AddQuestionToSection", $"Id=0&SectionId={section}&QuestionId={question}&DisplayOrder=1&save=save");
            // Activation comes last, once the section holds the now active question; any earlier
            // and the section would stay inactive, as the section test shows.
            Post("EditQuestionnaireSection", $"Id={section}&SectionName={name}&IsActive=true&save=save", section);
            return section;
        }

        private static int Questionnaire(string name, QuestionnaireTypes type)
        {
            Post("CreateQuestionnaire", $"Id=0&QuestionnaireName={name}&QuestionnaireTypeId={(int)type}&IssueObligationTypeId={(int)IssueObligationTypes.Required}&save=save");
            // Found by search like questions; every questionnaire is created with the required
            // obligation type.
            return Grid<QuestionnaireGridModel>("QuestionnaireListSearch", "SearchTerm=" + name).Single().Id;
        }

        private static void AddSection(int questionnaire, int section) =>
            Post("CreateQuestionnaireSectionAssociation", $"QuestionnaireID={questionnaire}&SectionID={section}&DisplayOrder=1&DisplaySectionName=true&save=save");

        [Fact]
        public void Questions_are_searched_and_a_question_is_made_active_only_with_an_active_answer()
        {
            var id = Question("Do you smoke?", QuestionTypes.MultiChoice);
            // The new question is found by a word of its text together with the status and type
            // filters. It is not found when the type filter asks for text questions.
            Assert.Equal(new[] { id }, Grid<QuestionGridModel>("QuestionListSearch", $"SearchTerm=smoke&StatusId=2&QuestionTypeId={(int)QuestionTypes.MultiChoice}").Select(q => q.Id));
            Assert.Empty(Grid<QuestionGridModel>("QuestionListSearch", $"SearchTerm=smoke&QuestionTypeId={(int)QuestionTypes.Text}"));

            Activate(id, "Do you smoke?");
            // With no answer yet, the activation post leaves the question inactive.
            Assert.False(Get(s => s.GetQuestionById(id).IsActive));

            // An empty text and type bring the view back, with the message placed on the text
            // field.
            var empty = (ViewResult)Post("CreateQuestion", "Id=0&QuestionText=&QuestionTypeId=0&save=save");
            Assert.Equal(new[] { "The question's text is required." }, empty.ViewData.ModelState["QuestionText"].Errors.Select(e => e.ErrorMessage));
        }

        [Fact]
        public void Answers_make_a_question_active_and_its_last_active_answer_made_inactive_makes_it_inactive()
        {
            var id = Question("Which fruit?", QuestionTypes.MultiChoice);
            Answer(id, "Apple");
            Activate(id, "Which fruit?");
            Assert.True(Get(s => s.GetQuestionById(id).IsActive));

            var answer = Get(s => s.GetAnswersByQuestionId(id).Single().Id);
            // The only answer is renamed, reordered and made inactive in one edit.
            Post("EditQuestionAnswer", $"Id={answer}&QuestionId={id}&QuestionType=MultiChoice&AnswerText=Pear&DisplayOrder=2&IsActive=false&save=save", answer);

            Assert.Equal(("Pear", false), Get(s => (s.GetQuestionAnswerById(answer).AnswerText, s.GetQuestionAnswerById(answer).IsActive)));
            // With its last active answer gone, the question itself becomes inactive.
            Assert.False(Get(s => s.GetQuestionById(id).IsActive));
        }

        [Fact]
        public void A_section_holds_questions_once_and_is_made_active_only_with_an_active_question()
        {
            var question = Question("Your age?", QuestionTypes.Numeric);
            Post("CreateQuestionnaireSection", "Id=0&SectionName=Age&save=save");
            var section = Grid<QuestionnaireSectionHeaderGridModel>("QuestionnaireSectionListSearch", "SearchText=Age").Single().Id;
            Post("AddQuestionToSection", $"Id=0&SectionId={section}&QuestionId={question}&DisplayOrder=1&save=save");
            // Adding the same question a second time adds no row: the grid below holds a single
            // association.
            Post("AddQuestionToSection", $"Id=0&SectionId={section}&QuestionId={question}&DisplayOrder=2&save=save");
            Post("UpdateQuestionSectionAssociation", $"Id=1&SectionId={section}&QuestionId={question}&DisplayOrder=4&Required=true");
            // The single association carries the updated order and required flag.
            Assert.Equal((4, true), Grid<QuestionSectionAssociationGridModel>("GetQuestionSectionAssociations", "sectionId=" + section).Select(a => (a.DisplayOrder, a.Required)).Single());

            Post("EditQuestionnaireSection", $"Id={section}&SectionName=Age&IsActive=true&save=save", section);
            // The question has no answer and so is inactive, which keeps the section inactive too.
            Assert.False(Get(s => s.GetQuestionnaireSectionById(section).IsActive));

            Post("DeleteQuestionSectionAssociation", $"sectionId={section}&questionId={question}");
            Assert.Empty(Grid<QuestionSectionAssociationGridModel>("GetQuestionSectionAssociations", "sectionId=" + section));
        }

        [Fact]
        public void A_medical_document_is_named_once_made_active_with_an_active_section_previewed_and_made_inactive_with_its_question()
        {
            var id = Questionnaire("Discharge letter", QuestionnaireTypes.MedicalDocument);
            // The same name in lower case is refused, so the uniqueness check ignores letter case.
            var again = (ViewResult)Post("CreateQuestionnaire", $"Id=0&QuestionnaireName=discharge letter&QuestionnaireTypeId={(int)QuestionnaireTypes.MedicalDocument}&save=save");
            Assert.Equal(new[] { "A medical document with this name already exists." }, again.ViewData.ModelState["QuestionnaireName"].Errors.Select(e => e.ErrorMessage));
            // The remote uniqueness check returns false for the taken name.
            Assert.False((bool)((JsonResult)Post("IsQuestionnaireNameUnique", "questionnaireName=Discharge letter")).Data);

            // With no section yet, marking the questionnaire active has no effect.
            Post("MarkQuestionnaireAsActive", "", id);
            Assert.False(Get(s => s.GetQuestionnaireById(id).IsActive));
            var section = ActiveSection("Findings");
            AddSection(id, section);
            Post("MarkQuestionnaireAsActive", "", id);
            Assert.True(Get(s => s.GetQuestionnaireById(id).IsActive));

            // The preview model nests sections, their questions and those questions' answers, here
            // one of each.
            var preview = (Albelio.Services.Questionnaire.Questionnaire)((ViewResult)Post("PreviewQuestionnaire", "questionnaireHeaderId=" + id)).Model;
            Assert.Equal("Findings", preview.QuestionnaireSections.Single().SectionName);
            Assert.Equal("Yes", preview.QuestionnaireSections.Single().SectionQuestions.Single().QuestionAnswers.Single().AnswerText);

            var question = Grid<QuestionGridModel>("QuestionListSearch", "SearchTerm=Q of Findings").Single().Id;
            // Deactivating the question still redirects, and the change spreads upward: first its
            // section, then the questionnaire become inactive.
            Assert.IsType<RedirectToRouteResult>(Post("EditQuestion", $"Id={question}&QuestionText=Q of Findings&QuestionTypeId={(int)QuestionTypes.MultiChoice}&IsActive=false&save=save", question));
            Assert.Equal((false, false), Get(s => (s.GetQuestionnaireSectionById(section).IsActive, s.GetQuestionnaireById(id).IsActive)));
        }

        [Fact]
        public void Removing_a_questionnaires_last_active_section_makes_it_inactive()
        {
            var id = Questionnaire("Follow-up", QuestionnaireTypes.MedicalDocument);
            var section = ActiveSection("Progress");
            AddSection(id, section);
            // Sets the order and required flag on the questionnaire's link to the section, then
            // reads them back from the association grid.
            Post("UpdateQuestionnaireSectionAssociation", $"Id=1&QuestionnaireID={id}&SectionID={section}&DisplayOrder=3&Required=true");
            Assert.Equal((3, true), Grid<QuestionnaireSectionAssociationGridModel>("GetQuestionnaireSectionAssociations", "questionnaireId=" + id)
                .Select(a => (a.DisplayOrder, a.Required)).Single());
            Post("MarkQuestionnaireAsActive", "", id);

            // Removing the only active section leaves the questionnaire with none, so it is made
            // inactive.
            Post("DeleteQuestionnaireSectionAssociation", $"questionnaireId={id}&sectionId={section}");

            Assert.Empty(Grid<QuestionnaireSectionAssociationGridModel>("GetQuestionnaireSectionAssociations", "questionnaireId=" + id));
            Assert.False(Get(s => s.GetQuestionnaireById(id).IsActive));
        }

        [Fact]
        public void A_general_patient_questionnaire_is_made_active_once_limited_to_specialties()
        {
            // Specialties are written straight into the repository; the Q suffix is part of the
            // names read back at the end.
            var topics = new[] { "Neurology", "Dermatology" }.Select(name => new OnlineNutritionistTopic { Name = name + "Q", CreatedOnUtc = DateTime.UtcNow }).ToArray();
            using (var scope = Program.BeginRequest())
                scope.Resolve<IRepository<OnlineNutritionistTopic>>().Insert(topics);
            var id = Questionnaire("Wellbeing", QuestionnaireTypes.General_Patient);
            AddSection(id, ActiveSection("Mood"));
            Post("MarkQuestionnaireAsActive", "", id);
            // A general patient questionnaire stays inactive with only an active section; it also
            // needs specialties.
            Assert.False(Get(s => s.GetQuestionnaireById(id).IsActive));

            // Selects both specialties for all doctors; the two SelectedSpecialties keys are
            // posted as a list.
            Post("AddQuestionnaireSpecialtyDoctorAssociation", $"Id=0&QuestionnaireId={id}&AllSpecialties=false&SelectedSpecialties={topics[0].Id}" +
                $"&SelectedSpecialties={topics[1].Id}&AllDoctors=true&save=save");
            Post("MarkQuestionnaireAsActive", "", id);

            Assert.True(Get(s => s.GetQuestionnaireById(id).IsActive));
            // Each specialty is stored as its own row with no doctor, in the order posted.
            Assert.Equal(topics.Select(t => (int?)t.Id), Get(s => s.GetQuestionnaireSpecialtyDoctorAssociationsByQuestionnaireId(id).Where(a => a.DoctorID == null).Select(a => a.SpecialtyID).ToArray()));
            var edit = (QuestionnaireHeaderModel)((ViewResult)Post("EditQuestionnaire", "", id)).Model;
            // The edit page lists the specialty names joined by a comma and a space.
            Assert.Equal("NeurologyQ, DermatologyQ", edit.SpecialtiesAssociated);
        }
    }
}
