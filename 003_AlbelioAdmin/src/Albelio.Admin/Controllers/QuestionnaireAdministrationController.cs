/*
 * Drives the admin screens that build questionnaires in four layers: questions with their answers,
 * sections that hold ordered questions, questionnaires that hold ordered sections, and links from
 * a questionnaire to specialties and doctors. Most actions first check the ManageQuestionnaires
 * permission and load entities through the questionnaire service. They then either fill a view
 * model through a Prepare helper, or copy posted values onto the entity, save it and store
 * per-language texts through an UpdateLocales helper. Activation runs bottom-up: a question needs
 * an active answer, a section needs an active question and a questionnaire needs an active
 * section, while deactivating or unlinking a lower item switches off any section or questionnaire
 * left with nothing active. Items flagged IsBlocked can be opened, but saving changes to them is
 * refused. Grid endpoints answer Kendo DataSourceRequest calls with JSON and turn the grid's page
 * number into a zero-based index.
 */
using Albelio.Admin.Controllers;
using Albelio.Admin.Models.Questionnaire;
using Albelio.Core;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Questionnaire;
using Albelio.Services.Customers;
using Albelio.Services.Localization;
using Albelio.Services.OnlineNutritionists;
using Albelio.Services.Doctors;
using Albelio.Services.Questionnaire;
using Albelio.Services.Security;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using Albelio.Web.Framework.Mvc;
using Albelio.Services.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Albelio.Services.Configuration;
using System;

namespace Albelio.Admin.Controllers
{
    /// <summary>
    /// Keeps no state between requests beyond the injected services. Every action reloads what it
    /// needs by id or builds a fresh entity, and the protected helpers below are shared by the
    /// create, edit and failed-save paths of each kind of item.
    /// </summary>
    public class QuestionnaireAdministrationController : BaseAdminController
    {
        #region Fields

        private readonly IQuestionnaireService _questionnaireService;
        private readonly IOnlineNutritionistService _onlineNutritionistService;
        private readonly IPermissionService _permissionService;
        private readonly ILocalizationService _localizationService;
        private readonly IDoctorService _doctorService;
        private readonly ICustomerService _customerservice;
        /// <summary>
        /// Source of the default user-input character limit for answers whose question is not of
        /// the Text type; read in PrepareQuestionAnswerModel.
        /// </summary>
        private readonly OnlinePractitionerSettings _onlinePractitionerSettings;
        /// <summary>
        /// Read only for the key admin.questionanswer.text.maxvalue, which gives the user-input
        /// character limit for answers of Text questions.
        /// </summary>
        private readonly ISettingService _settingService;

        private readonly Albelio.Core.IWorkContext _workContext;
        private readonly Albelio.Services.Localization.ILanguageService _languageService;
        /// <summary>
        /// Writes the per-language values of question, answer, section and questionnaire fields in
        /// the UpdateLocales helpers, always keyed by the entity and the language id of a posted
        /// locale row.
        /// </summary>
        private readonly ILocalizedEntityService _localizedEntityService;

        #endregion Fields

        #region Ctor

        /// <summary>
        /// Only stores the services and settings it receives; nothing is loaded, checked or cached
        /// at construction time.
        /// </summary>
        public QuestionnaireAdministrationController(IQuestionnaireService questionnaireService, IOnlineNutritionistService onlineNutritionistService, IPermissionService permissionService,
            ILocalizationService localizationService, IDoctorService doctorService, ICustomerService customerservice, Albelio.Core.IWorkContext workContext,
            Albelio.Services.Localization.ILanguageService languageService, ILocalizedEntityService localizedEntityService, OnlinePractitionerSettings onlinePractitionerSettings,
            ISettingService settingService)
        {
            this._questionnaireService = questionnaireService;
            this._onlineNutritionistService = onlineNutritionistService;
            this._permissionService = permissionService;
            this._localizationService = localizationService;
            this._doctorService = doctorService;
            this._customerservice = customerservice;
            this._workContext = workContext;
            this._languageService = languageService;
            this._localizedEntityService = localizedEntityService;
            this._onlinePractitionerSettings = onlinePractitionerSettings;
            this._settingService = settingService;
        }

        #endregion Ctor

        #region Question Methods

        /// <summary>
        /// NonAction keeps this helper from being routed as an action. Entity fields and the answer
        /// rows are copied only when question is non-null, so the create page gets an empty model.
        /// The type dropdown is appended in every case: first a "0" placeholder meaning no type
        /// chosen, then the translated QuestionTypes values.
        /// </summary>
        [NonAction]
        protected virtual void PrepareQuestionModel(QuestionModel model, Question question)
        {
            if (question != null)
            {
                model.Id = question.Id;
                model.QuestionText = question.QuestionText;
                model.QuestionTypeId = question.QuestionTypeId;
                model.IsSingleLine = question.IsSingleLine;
                model.HasTitle = question.HasTitle;
                model.TitleText = question.TitleText;
                model.IsActive = question.IsActive;
                model.IsBlocked = question.IsBlocked;

                // The category is optional. When present, its localized name is shown, and
                // EditQuestion uses its presence to choose the stronger blocked-question warning.
                if (question.QuestionCategory != null)
                {
                    model.QuestionCategory = question.QuestionCategory.GetLocalized(q => q.Name);
                }

                // Answers are fetched from the service by question id, and each one is mapped by
                // PrepareQuestionAnswerModel, so every row also carries the per-type input limits
                // worked out there.
                var answers = _questionnaireService.GetAnswersByQuestionId(question.Id);
                foreach (var a in answers)
                {
                    var answerModel = new QuestionAnswerModel();
                    PrepareQuestionAnswerModel(answerModel, a);
                    model.Answers.Add(answerModel);
                }
            }

            model.AvailableQuestionTypes.Add(new SelectListItem
            {
                Value = "0",
                Text = _localizationService.GetResource("Questionnaire.Question.Type.Select")
            });

            model.AvailableQuestionTypes.AddRange(EnumHelper.ToSelectListWithTranslation<QuestionTypes>(_localizationService));
        }

        /// <summary>
        /// Maps one question-to-section link for the section editor's question list. It reads
        /// Question and Section through the link, so on a non-null association both must be loaded;
        /// a null association leaves the model untouched.
        /// </summary>
        [NonAction]
        protected virtual void PrepareQuestionSectionModel(QuestionSectionModel model, QuestionSectionAssociation questionSection)
        {
            if (questionSection != null)
            {
                model.Id = questionSection.Id;
                model.QuestionText = questionSection.Question.QuestionText;
                model.QuestionTypeId = questionSection.Question.QuestionTypeId;
                model.DisplayOrder = questionSection.DisplayOrder;
                model.Required = questionSection.Required;
                model.IsBlockedSection = questionSection.Section.IsBlocked;
            }
        }

        /// <summary>
        /// Saves TitleText and QuestionText once for each posted locale row. Callers run it after
        /// InsertQuestion or UpdateQuestion, so the question it keys the values to is already
        /// stored.
        /// </summary>
        [NonAction]
        protected virtual void UpdateLocalesQuestion(Question question, QuestionModel model)
        {
            foreach (var localized in model.Locales)
            {
                _localizedEntityService.SaveLocalizedValue(question,
                    x => x.TitleText,
                    localized.TitleText,
                    localized.LanguageId);

                _localizedEntityService.SaveLocalizedValue(question,
                    x => x.QuestionText,
                    localized.QuestionText,
                    localized.LanguageId);
            }
        }
        #endregion Question Methods

        #region Question Answer Methods

        /// <summary>
        /// Fills the answer form for an existing answer or, with null, for a new one. In the null
        /// case the caller must set model.QuestionType first, because both the input limit and the
        /// forced HasUserInput below depend only on it. Text questions take their limit from the
        /// setting admin.questionanswer.text.maxvalue, which is 0 when the setting is absent; every
        /// other type takes MedicalDocumentInputCharacterLimit from OnlinePractitionerSettings.
        /// </summary>
        [NonAction]
        protected virtual void PrepareQuestionAnswerModel(QuestionAnswerModel model, QuestionAnswer answer)
        {
            if (answer != null)
            {
                //fill in model values from the entity
                model.Id = answer.Id;
                model.AnswerText = answer.AnswerText;
                model.DisplayOrder = answer.DisplayOrder;
                model.HasUserInput = answer.HasUserInput;
                model.UserInputLabel = answer.UserInputLabel;
                model.IsActive = answer.IsActive;
                model.QuestionId = answer.QuestionId;

                //question name
                if (answer.Question != null)
                {
                    // The type comes from parsing the question type's SystemName into
                    // QuestionTypes. Enum.Parse throws when the stored name matches no member, and
                    // nothing in this helper catches that.
                    model.QuestionType = (QuestionTypes)Enum.Parse(typeof(QuestionTypes), answer.Question.QuestionType.SystemName);
                }

                model.QuestionName = answer.Question?.QuestionText;
                model.IsBlockedQuestion = answer.Question?.IsBlocked ?? false;
                model.UserInputLimit = answer.UserInputLimit;
                // Computed after QuestionType is set just above, because the choice between the
                // Text setting and the practitioner setting reads it.
                model.MedicalDocumentInputCharacterLimit = model.QuestionType == QuestionTypes.Text ? _settingService.GetSettingByKey("admin.questionanswer.text.maxvalue", 0) : _onlinePractitionerSettings.MedicalDocumentInputCharacterLimit;
            }

            // A new answer, or one stored without its own limit, falls back to the type default
            // for both fields. Example: a Text question with the setting at 500 and no stored
            // limit ends with both limit fields at 500. With a stored limit of 200, UserInputLimit
            // stays 200 while MedicalDocumentInputCharacterLimit is 500.
            if (answer == null || !answer.UserInputLimit.HasValue)
            {
                model.MedicalDocumentInputCharacterLimit = model.QuestionType == QuestionTypes.Text ? _settingService.GetSettingByKey("admin.questionanswer.text.maxvalue", 0) : _onlinePractitionerSettings.MedicalDocumentInputCharacterLimit;
                model.UserInputLimit = model.MedicalDocumentInputCharacterLimit;
            }

            // Text and Enum questions always take free user input, so the flag is forced on
            // whatever was stored. AddAnswerToQuestion and EditQuestionAnswer apply the same rule
            // when saving.
            if (model.QuestionType == QuestionTypes.Text || model.QuestionType == QuestionTypes.Enum)
            {
                model.HasUserInput = true;
            }
        }
        #endregion Question Answer Methods

        #region QuestionnaireSection Methods

        /// <summary>
        /// Copies the section's own fields and builds its list of linked questions through
        /// PrepareQuestionSectionModel. With null, as on the create page or after a failed insert,
        /// the question list stays empty.
        /// </summary>
        [NonAction]
        protected virtual void PrepareQuestionnaireSectionModel(QuestionnaireSectionModel model, QuestionnaireSectionHeader section)
        {
            if (section != null)
            {
                model.Id = section.Id;
                model.SectionName = section.SectionName;
                model.Description = section.Description;
                model.IsActive = section.IsActive;
                model.IsBlocked = section.IsBlocked;

                // Links are fetched by section id, and each becomes a row with the question text,
                // type, display order, required flag and the section's blocked state.
                var sectionQuestions = _questionnaireService.GetQuestionSectionAssociationsBySectionId(section.Id);

                foreach (var q in sectionQuestions)
                {
                    var answerModel = new QuestionSectionModel();
                    PrepareQuestionSectionModel(answerModel, q);
                    model.Questions.Add(answerModel);
                }
            }
        }

        /// <summary>
        /// Prepares the add-question-to-section form. model.SectionId must already hold the target
        /// section, set by the caller or copied here from an existing link, because it decides
        /// which questions are left out of the dropdown.
        /// </summary>
        [NonAction]
        protected virtual void PrepareQuestionSectionAssociationModel(QuestionSectionModel model, QuestionSectionAssociation questionSection)
        {
            if (questionSection != null)
            {
                //fill in model values from the entity
                model.DisplayOrder = questionSection.DisplayOrder;
                model.Required = questionSection.Required;
                model.SectionId = questionSection.SectionID;
                model.QuestionId = questionSection.QuestionID;
                model.IsBlockedSection = questionSection.Section.IsBlocked;
            }

            //prepare available questions
            var availableQuestions = _questionnaireService.GetAllQuestions(null, 0, null, 0, int.MaxValue);
            //prepare available questions in specified section
            var sectionAssociationQuestions = _questionnaireService.GetQuestionSectionAssociationBySectionId(model.SectionId, 0, int.MaxValue);

            // Both lookups above ask for page 0 with int.MaxValue as page size, so they return
            // every question and every link of the section at once. The dropdown starts with a "0"
            // placeholder and then lists only questions not yet linked to this section, so an
            // existing pair is never offered again.
            model.AvailableQuestions.Add(new SelectListItem
            {
                Value = "0",
                Text = _localizationService.GetResource("Admin.Questionnaire.QuestionSection.Select")
            });

            foreach (var question in availableQuestions)
            {
                // The Any over the section's links runs once per question, so the work grows with
                // the number of questions times the number of links in the section.
                if (!sectionAssociationQuestions.Any(x => x.QuestionID == question.Id))
                {
                    // The label is the question text passed through
                    // CharacterReplaceHelper.StripHTML and then HTML-decoded, followed by the id
                    // in brackets so questions with the same text can still be told apart;
                    // question 12 appears as its text followed by (12).
                    model.AvailableQuestions.Add(new SelectListItem
                    {
                        Text = $"{HttpUtility.HtmlDecode(CharacterReplaceHelper.StripHTML(question.QuestionText))} ({question.Id})",
                        Value = question.Id.ToString(),
                    });
                }
            }
        }

        #endregion QuestionnaireSection Methods

        #region Question Methods

        /// <summary>
        /// Saves AnswerText and UserInputLabel once for each posted locale row of an answer, after
        /// the answer itself has been inserted or updated.
        /// </summary>
        [NonAction]
        protected virtual void UpdateLocalesQuestionAnswer(QuestionAnswer questionAnswer, QuestionAnswerModel model)
        {
            foreach (var localized in model.Locales)
            {
                _localizedEntityService.SaveLocalizedValue(questionAnswer,
                    x => x.AnswerText,
                    localized.AnswerText,
                    localized.LanguageId);

                _localizedEntityService.SaveLocalizedValue(questionAnswer,
                    x => x.UserInputLabel,
                    localized.UserInputLabel,
                    localized.LanguageId);
            }
        }
        #endregion Question Methods

        #region QuestionnaireSection Methods

        /// <summary>
        /// Saves SectionName and Description once for each posted locale row of a section, after
        /// the section itself has been inserted or updated.
        /// </summary>
        [NonAction]
        protected virtual void UpdateLocalesQuestionnaireSection(QuestionnaireSectionHeader questionnaireSection, QuestionnaireSectionModel model)
        {
            foreach (var localized in model.Locales)
            {
                _localizedEntityService.SaveLocalizedValue(questionnaireSection,
                    x => x.SectionName,
                    localized.SectionName,
                    localized.LanguageId);

                _localizedEntityService.SaveLocalizedValue(questionnaireSection,
                    x => x.Description,
                    localized.Description,
                    localized.LanguageId);
            }
        }

        #endregion QuestionnaireSection Methods

        #region Questionnaire Methods

        /// <summary>
        /// Fills the questionnaire form and its two dropdowns. Entity fields, the type and the
        /// specialty/doctor summary are filled only for a non-null questionnaire. The dropdowns are
        /// appended in every case, so the create page and a failed save both get them.
        /// </summary>
        protected virtual void PrepareQuestionnaire(QuestionnaireHeaderModel model, QuestionnaireHeader questionnaire)
        {
            if (questionnaire != null)
            {
                model.Id = questionnaire.Id;
                model.QuestionnaireName = questionnaire.QuestionnaireName;

                if (questionnaire.QuestionnaireType != null)
                {
                    // The stored type's SystemName is parsed into QuestionnaireTypes, and the
                    // enum's integer value becomes the model's type id. Enum.Parse throws for an
                    // unknown name, and the id keeps its default when the questionnaire has no
                    // type loaded.
                    model.QuestionnaireTypeId = (int)Enum.Parse(typeof(QuestionnaireTypes), questionnaire.QuestionnaireType.SystemName);
                }

                model.Description = questionnaire.Description;
                model.PatientConsent = questionnaire.PatientConsent;
                model.ShowDefaultToAppointment = questionnaire.ShowDefaultToAppointment;
                model.RequiredBeforeConsultation = questionnaire.RequiredBeforeConsultation;
                model.IssueObligationTypeId = questionnaire.IssueObligation;
                model.IsActive = questionnaire.IsActive;
                model.IsBlocked = questionnaire.IsBlocked;

                // Specialty and doctor links are summarized into two comma-joined strings for
                // display, and HasSpecialtiesDoctorsAssociated is raised when at least one link
                // exists. A link with a null Specialty or Doctor stands for all of them and shows
                // the AllSpecialties or AllDoctors text instead of a name.
                var questionnaireSpecialtyDoctorAssociations = _questionnaireService.GetQuestionnaireSpecialtyDoctorAssociationsByQuestionnaireId(questionnaire.Id);

                if (questionnaireSpecialtyDoctorAssociations.Any())
                {
                    model.HasSpecialtiesDoctorsAssociated = true;

                    var specialties = new List<string>();
                    var doctors = new List<string>();

                    // Distinct removes repeated entries, because one specialty appears once for
                    // each doctor linked with it. Example: links (Cardiology, A) and (Cardiology,
                    // B) give specialties Cardiology and doctors A, B.
                    foreach (var specialty in questionnaireSpecialtyDoctorAssociations.Select(q => q.Specialty).Distinct())
                    {
                        specialties.Add(specialty != null ? specialty.Name : _localizationService.GetResource("Admin.Questionnaire.SpecialtyDoctors.AllSpecialties"));
                    }

                    foreach (var doctor in questionnaireSpecialtyDoctorAssociations.Select(q => q.Doctor).Distinct())
                    {
                        doctors.Add(doctor != null ? doctor.FullName : _localizationService.GetResource("Admin.Questionnaire.SpecialtyDoctors.AllDoctors"));
                    }

                    model.SpecialtiesAssociated = string.Join(", ", specialties);
                    model.DoctorsAssociated = string.Join(", ", doctors);
                }
            }

            // The questionnaire type placeholder has an empty value, unlike the "0" used by the
            // question dropdowns, so a form posted without a type choice sends an empty string for
            // it.
            model.AvailableQuestionnaireTypes.Add(new SelectListItem
            {
                Value = "",
                Text = _localizationService.GetResource("Questionnaire.Questionnaire.Type.Select")
            });

            model.AvailableQuestionnaireTypes.AddRange(EnumHelper.ToSelectListWithTranslation<QuestionnaireTypes>(_localizationService));

            // The issue obligation dropdown starts with the shared default option, also with an
            // empty value, and then the translated IssueObligationTypes values.
            model.AvailableIssueObligationTypes.Add(new SelectListItem
            {
                Value = "",
                Text = _localizationService.GetResource("Common.SelectList.Options.Default")
            });

            model.AvailableIssueObligationTypes.AddRange(EnumHelper.ToSelectListWithTranslation<IssueObligationTypes>(_localizationService));
        }

        /// <summary>
        /// Builds the section dropdown for attaching a section to model.QuestionnaireID, so the
        /// caller must set that id first. Both lookups fetch everything in one page through
        /// int.MaxValue. Only sections not yet attached to this questionnaire are listed, each as
        /// its name plus id; a section named Diet with id 4 appears as Diet (4).
        /// </summary>
        protected virtual void PrepareQuestionnaireSectionAssociation(QuestionnaireSectionAssociationModel model)
        {
            model.AvailableQuestionnaireSections.Add(new SelectListItem
            {
                Value = "0",
                Text = _localizationService.GetResource("Questionnaire.SectionAssociation.Select")
            });

            var sectionsWithQuestionnaire = _questionnaireService.GetSectionAssociationsByQuestionnaireId(model.QuestionnaireID, 0, int.MaxValue);
            var sections = _questionnaireService.GetAllQuestionnaireSections(null, 0, 0, int.MaxValue);

            foreach (var section in sections)
            {
                if (!sectionsWithQuestionnaire.Any(x => x.SectionID == section.Id))
                {
                    model.AvailableQuestionnaireSections.Add(new SelectListItem
                    {
                        Value = section.Id.ToString(),
                        Text = $"{section.SectionName} ({section.Id})"
                    });
                }
            }
        }

        /// <summary>
        /// Saves the questionnaire name, description and patient consent text once for each posted
        /// locale row, after the questionnaire is inserted or updated.
        /// </summary>
        [NonAction]
        protected virtual void UpdateLocalesQuestionnaire(QuestionnaireHeader questionnaire, QuestionnaireHeaderModel model)
        {
            foreach (var localized in model.Locales)
            {
                _localizedEntityService.SaveLocalizedValue(questionnaire,
                    x => x.QuestionnaireName,
                    localized.QuestionnaireName,
                    localized.LanguageId);

                _localizedEntityService.SaveLocalizedValue(questionnaire,
                    x => x.Description,
                    localized.Description,
                    localized.LanguageId);

                _localizedEntityService.SaveLocalizedValue(questionnaire,
                    x => x.PatientConsent,
                    localized.PatientConsent,
                    localized.LanguageId);
            }
        }

        #endregion Questionnaire Methods

        #region Questionnaire SpecialtyDoctorAssociation Methods

        /// <summary>
        /// Returns the service's uniqueness answer as a JSON boolean. languageId selects which
        /// language's name is checked, and questionnaireId is the same argument EditQuestionnaire
        /// fills with the id of the questionnaire being edited.
        /// </summary>
        [HttpPost]
        public ActionResult IsQuestionnaireNameUnique(string questionnaireName, int? languageId = null, int? questionnaireId = null)
        {
            return Json(_questionnaireService.IsQuestionnaireNameUnique(questionnaireName, languageId, questionnaireId));
        }

        /// <summary>
        /// Starts from all specialties and all doctors, and clears each flag as soon as a stored
        /// link names a concrete specialty or doctor, collecting those ids for preselection.
        /// Example: links (null, 5) and (null, 7) leave AllSpecialties true, set AllDoctors false
        /// and select doctors 5 and 7. With a null questionnaireId nothing is selected and
        /// QuestionnaireId is not set.
        /// </summary>
        protected virtual void PrepareQuestionnaireSpecialtyDoctorAssociation(QuestionnaireSpecialtyDoctorAssociationModel model, int? questionnaireId)
        {
            model.AllSpecialties = true;
            model.AllDoctors = true;

            var questionnaireSpecialtyDoctorAssociations = _questionnaireService.GetQuestionnaireSpecialtyDoctorAssociationsByQuestionnaireId(questionnaireId);

            if (questionnaireId.HasValue)
            {
                model.QuestionnaireId = questionnaireId.Value;

                foreach (var association in questionnaireSpecialtyDoctorAssociations)
                {
                    if (association.SpecialtyID.HasValue)
                    {
                        model.AllSpecialties = false;
                        model.SelectedSpecialties.Add(association.SpecialtyID.Value);
                    }

                    if (association.DoctorID.HasValue)
                    {
                        model.AllDoctors = false;
                        model.SelectedDoctors.Add(association.DoctorID.Value);
                    }
                }
            }

            // Specialties are the online nutritionist topics that are not deleted. Each becomes an
            // option, preselected when its id was collected above.
            var specialties = _onlineNutritionistService.GetOnlineNutritionistTopics(deleted: false);

            foreach (var specialty in specialties)
            {
                model.AvailableSpecialties.Add(new SelectListItem
                {
                    Value = specialty.Id.ToString(),
                    Text = specialty.Name,
                    Selected = model.SelectedSpecialties.Contains(specialty.Id)
                });
            }

            // Doctors are the active online nutritionists, fetched in one page, and are
            // preselected the same way as the specialties.
            var doctors = _onlineNutritionistService.GetOnlineNutritionists(active: 1, pageSize: int.MaxValue);

            foreach (var doctor in doctors)
            {
                model.AvailableDoctors.Add(new SelectListItem
                {
                    Value = doctor.Id.ToString(),
                    Text = doctor.FullName,
                    Selected = model.SelectedDoctors.Contains(doctor.Id)
                });
            }
        }

        /// <summary>
        /// Writes one link for every pair of a selected specialty and a selected doctor, where 0
        /// stands for all and is stored as null. The same association object receives new
        /// SpecialtyID and DoctorID values before each insert call. Example: all specialties with
        /// doctors 5 and 7 gives (null, 5) and (null, 7); specialties 2 and 3 with all doctors
        /// gives (2, null) and (3, null); all of both gives a single (null, null). An empty
        /// selection on either side with its All flag off inserts nothing.
        /// </summary>
        protected virtual void InsertQuestionnaireSpecialtyDoctorAssociations(QuestionnaireSpecialtyDoctorAssociationModel model, QuestionnaireSpecialtyDoctorAssociation association)
        {
            if (model.AllSpecialties)
            {
                model.SelectedSpecialties.Add(0);
            }

            if (model.AllDoctors)
            {
                model.SelectedDoctors.Add(0);
            }

            foreach (var specialty in model.SelectedSpecialties)
            {
                association.SpecialtyID = specialty == 0 ? (int?)null : specialty;

                foreach (var doctor in model.SelectedDoctors)
                {
                    association.DoctorID = doctor == 0 ? (int?)null : doctor;

                    _questionnaireService.InsertQuestionnaireSpecialtyDoctorAssociation(association);
                }
            }
        }

        #endregion Questionnaire SpecialtyDoctorAssociation Methods

        #region Question Methods

        /// <summary>
        /// Search page for questions. The status and type filters each start with an All entry of
        /// value "0", followed by the translated enum values.
        /// </summary>
        public ActionResult QuestionsList()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var model = new QuestionListModel();
            model.AvailableStatusValues.Add(new SelectListItem
            {
                Value = "0",
                Text = _localizationService.GetResource("Questionnaire.Question.Status.All")
            });

            model.AvailableStatusValues.AddRange(EnumHelper.ToSelectListWithTranslation<QuestionStatus>(_localizationService));

            model.AvailableQuestionTypes.Add(new SelectListItem
            {
                Value = "0",
                Text = _localizationService.GetResource("Questionnaire.Question.Type.All")
            });

            model.AvailableQuestionTypes.AddRange(EnumHelper.ToSelectListWithTranslation<QuestionTypes>(_localizationService));

            return View(model);
        }

        /// <summary>
        /// Grid endpoint for the question list. The grid's page number minus one is passed as the
        /// page index, and a type filter of 0 becomes null, so the service applies no type
        /// condition.
        /// </summary>
        [HttpPost]
        public ActionResult QuestionListSearch(DataSourceRequest command, QuestionListModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var question = _questionnaireService.GetAllQuestions(
                model.SearchTerm,
                model.StatusId,
                model.QuestionTypeId == 0 ? null : (QuestionTypes?)model.QuestionTypeId,
                command.Page - 1,
                command.PageSize);

            var gridModel = new DataSourceResult
            {
                Data = question.Select(x =>
                {
                    // IsEditable is the inverse of IsBlocked, and the type column shows the
                    // localized description of the stored QuestionTypes value.
                    return new QuestionGridModel
                    {
                        Id = x.Id,
                        QuestionText = x.QuestionText,
                        QuestionType = _localizationService.GetResource(EnumHelper.GetDescription((QuestionTypes)x.QuestionTypeId)),
                        IsActive = x.IsActive,
                        IsEditable = !x.IsBlocked
                    };
                }),
                Total = question.TotalCount
            };

            return new JsonResult
            {
                Data = gridModel
            };
        }

        /// <summary>
        /// Blank create form: type dropdown only, no answers, and one empty locale row for each
        /// language added by AddLocales.
        /// </summary>
        public ActionResult CreateQuestion()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var model = new QuestionModel();
            PrepareQuestionModel(model, null);

            //locales
            AddLocales(_languageService, model.Locales);

            return View(model);
        }

        /// <summary>
        /// continueEditing decides where a successful save goes: back into the editor of the new
        /// question, or back to the question list.
        /// </summary>
        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult CreateQuestion(QuestionModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            // New questions always start inactive and unblocked. They can only be switched on
            // later in EditQuestion, which requires an active answer, and a question cannot have
            // answers before it exists.
            var question = new Question();
            if (ModelState.IsValid)
            {
                try
                {
                    question.QuestionText = model.QuestionText;
                    question.QuestionTypeId = model.QuestionTypeId;
                    question.IsSingleLine = model.IsSingleLine;
                    question.IsActive = false;
                    question.IsBlocked = false;
                    question.TitleText = model.TitleText;

                    // The insert comes before UpdateLocalesQuestion, so the localized values are
                    // saved against the stored question, and its Id is ready for the
                    // continue-editing redirect.
                    _questionnaireService.InsertQuestion(question);

                    UpdateLocalesQuestion(question, model);

                    SuccessNotification(_localizationService.GetResource("Admin.Questionnaires.Question.Saved"));

                    if (continueEditing)
                    {
                        //selected tab
                        SaveSelectedTabName();

                        return RedirectToAction("EditQuestion", new { id = question.Id });
                    }
                    return RedirectToAction("QuestionsList");
                }
                catch (Exception exc)
                {
                    // An exception while saving becomes an error notification, and the form is
                    // shown again with its dropdowns rebuilt instead of the exception leaving the
                    // action.
                    ErrorNotification(exc.Message, false);
                }
            }

            //If we got this far, something failed, redisplay form
            PrepareQuestionModel(model, question);
            return View(model);
        }

        /// <summary>
        /// Opens a stored question for editing and fills each language row from that language's
        /// saved title and text. A missing id returns to the list.
        /// </summary>
        public ActionResult EditQuestion(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var question = _questionnaireService.GetQuestionById(id);
            if (question == null)
                //No question found with the specified id
                return RedirectToAction("QuestionsList");

            var model = new QuestionModel();
            PrepareQuestionModel(model, question);

            //locales
            AddLocales(_languageService, model.Locales, (locale, languageId) =>
            {
                locale.TitleText = question.GetLocalized(x => x.TitleText, languageId, false, false);
                locale.QuestionText = question.GetLocalized(x => x.QuestionText, languageId, false, false);
            });

            // Blocked questions can still be opened but not saved. A question that has a category
            // gets its own warning text, and that case is tested first because IsBlocked alone
            // would match it too.
            if (model.IsBlocked && model.QuestionCategory != null)
            {
                ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.EditQuestion.WithCategoryId.Restriction"));
            }
            else if (model.IsBlocked)
            {
                ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.EditQuestion.Restriction"));
            }

            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult EditQuestion(QuestionModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            // The question is reloaded from storage by the posted id. A missing one returns to the
            // list, and a blocked one is refused before any field is touched.
            var question = _questionnaireService.GetQuestionById(model.Id);
            if (question == null)
                //No question found with the specified id
                return RedirectToAction("QuestionsList");

            if (question.IsBlocked)
            {
                ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.EditQuestion.Restriction"));

                return RedirectToAction("EditQuestion", new { id = question.Id });
            }

            if (ModelState.IsValid)
            {
                try
                {
                    question.QuestionText = model.QuestionText;
                    question.QuestionTypeId = model.QuestionTypeId;
                    question.IsSingleLine = model.IsSingleLine;
                    question.TitleText = model.TitleText;

                    // Activation is allowed only when at least one answer of the question is
                    // active, while deactivation is always allowed. Example: posting IsActive true
                    // for a question whose answers are all inactive takes the else branch, shows
                    // the answers restriction and redirects without saving anything.
                    if (model.IsActive && question.Answers.Any(x => x.IsActive) || !model.IsActive)
                    {
                        // Only a real switch from active to inactive cascades. The question's own
                        // flag is cleared first because the section test below reads
                        // Question.IsActive through each link, and this question must already
                        // count as inactive there.
                        if (!model.IsActive && question.IsActive)
                        {
                            question.IsActive = model.IsActive;

                            // For each active section holding this question: if no question in it
                            // is still active, the section is switched off and saved. Then every
                            // questionnaire the service returns for that section is checked, and
                            // one with no other active section is switched off too. Example:
                            // section S holds only this question, so S goes inactive, and
                            // questionnaire Q whose only active section was S goes inactive as
                            // well.
                            foreach (var section in question.QuestionSectionAssociations.Select(a => a.Section).Where(s => s.IsActive))
                            {
                                if (!section.QuestionSectionAssociations.Any(x => x.Question.IsActive))
                                {
                                    section.IsActive = false;
                                    _questionnaireService.UpdateQuestionnaireSection(section);

                                    var questionnaires = _questionnaireService.GetQuesionnairesBySectionId(section.Id, true);

                                    foreach (var q in questionnaires)
                                    {
                                        var sections = _questionnaireService.GetSectionAssociationsByQuestionnaireId(q.Id, 0, int.MaxValue);

                                        // The just-deactivated section is excluded by id, so the
                                        // questionnaire stays active only when some other attached
                                        // section is active.
                                        if (!sections.Select(qs => qs.QuestionnaireSectionHeader).Any(s => s.IsActive && s.Id != section.Id))
                                        {
                                            q.IsActive = false;
                                            _questionnaireService.UpdateQuestionnaire(q);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Every other transition, including inactive to active once an active
                            // answer exists, just copies the posted flag without touching sections
                            // or questionnaires.
                            question.IsActive = model.IsActive;
                        }
                    }
                    else
                    {
                        ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.ActivateQuestion.AnswersRestriction"));

                        return RedirectToAction("EditQuestion", new { id = question.Id });
                    }

                    // Saved after the cascade. Sections and questionnaires changed above were
                    // already written through their own update calls.
                    _questionnaireService.UpdateQuestion(question);

                    UpdateLocalesQuestion(question, model);

                    SuccessNotification(_localizationService.GetResource("Admin.Questionnaires.Question.Updated"));

                    if (continueEditing)
                    {
                        //selected tab
                        SaveSelectedTabName();

                        return RedirectToAction("EditQuestion", new { id = question.Id });
                    }
                    return RedirectToAction("QuestionsList");
                }
                catch (Exception exc)
                {
                    ErrorNotification(exc.Message, false);
                }
            }

            //If we got this far, something failed, redisplay form
            PrepareQuestionModel(model, question);
            return View(model);
        }

        #endregion Question Methods

        #region Question Answer Methods

        /// <summary>
        /// Opens the new-answer form for a question. A missing question returns to the list, and a
        /// blocked one sends the user back to its editor with the restriction notice.
        /// </summary>
        public ActionResult AddAnswerToQuestion(int questionId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var question = _questionnaireService.GetQuestionById(questionId);
            if (question == null)
                //No question found with the specified id
                return RedirectToAction("QuestionsList");

            if (question.IsBlocked)
            {
                ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.EditQuestion.Restriction"));

                return RedirectToAction("EditQuestion", new { id = questionId });
            }

            var model = new QuestionAnswerModel();
            // QuestionType must be set before PrepareQuestionAnswerModel, because with a null
            // answer that helper picks the input limit and the forced HasUserInput from
            // model.QuestionType alone.
            model.QuestionType = (QuestionTypes)Enum.Parse(typeof(QuestionTypes), question.QuestionType.SystemName);
            PrepareQuestionAnswerModel(model, null);

            //locales
            AddLocales(_languageService, model.Locales);

            // The question id and text are set after preparation. They are shown on the form and
            // posted back, and the id becomes the new answer's QuestionId.
            model.QuestionId = questionId;
            model.QuestionName = question.QuestionText;

            return View(model);
        }

        /// <summary>
        /// Inserts a new answer. The blocked check here reads IsBlockedQuestion from the posted
        /// model, and a blocked question sends the user to its editor.
        /// </summary>
        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult AddAnswerToQuestion(QuestionAnswerModel model, bool continueEditing, FormCollection form)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            if (model.IsBlockedQuestion)
            {
                ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.EditQuestion.Restriction"));

                return RedirectToAction("EditQuestion", new { id = model.QuestionId });
            }

            var questionAnswer = new QuestionAnswer();
            if (ModelState.IsValid)
            {
                try
                {
                    questionAnswer.QuestionId = model.QuestionId;
                    questionAnswer.AnswerText = model.AnswerText;
                    questionAnswer.DisplayOrder = model.DisplayOrder;
                    questionAnswer.UserInputLimit = model.UserInputLimit;
                    // Text and Enum answers always take user input, whatever checkbox value was
                    // posted; answers of other types keep the posted value.
                    questionAnswer.HasUserInput = model.QuestionType == QuestionTypes.Text || model.QuestionType == QuestionTypes.Enum || model.HasUserInput;
                    questionAnswer.UserInputLabel = model.UserInputLabel;
                    questionAnswer.IsActive = model.IsActive;

                    // The insert comes first so the answer has an Id for its localized values and
                    // for the continue-editing redirect.
                    _questionnaireService.InsertAnswer(questionAnswer);

                    UpdateLocalesQuestionAnswer(questionAnswer, model);

                    SuccessNotification(_localizationService.GetResource("Admin.Questionnaire.QuestionAnswer.Created"));

                    if (continueEditing)
                    {
                        //selected tab
                        SaveSelectedTabName();

                        return RedirectToAction("EditQuestionAnswer", new { id = questionAnswer.Id });
                    }
                    // Without continue editing, the user returns to the question that owns the
                    // answer rather than to a list.
                    return RedirectToAction("EditQuestion", new { id = questionAnswer.QuestionId });
                }
                catch (Exception exc)
                {
                    ErrorNotification(exc.Message, false);
                }
            }

            //If we got this far, something failed, redisplay form
            PrepareQuestionAnswerModel(model, questionAnswer);
            return View(model);
        }

        /// <summary>
        /// Opens a stored answer for editing. A missing answer goes back to the question list,
        /// because no question id is known to return to.
        /// </summary>
        public ActionResult EditQuestionAnswer(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var questionAnswer = _questionnaireService.GetQuestionAnswerById(id);
            if (questionAnswer == null)
                //No answer found with the specified id
                return RedirectToAction("QuestionsList");

            var model = new QuestionAnswerModel();
            PrepareQuestionAnswerModel(model, questionAnswer);

            //locales
            AddLocales(_languageService, model.Locales, (locale, languageId) =>
            {
                locale.AnswerText = questionAnswer.GetLocalized(x => x.AnswerText, languageId, false, false);
                locale.UserInputLabel = questionAnswer.GetLocalized(x => x.UserInputLabel, languageId, false, false);
            });

            // Blocked answers can be opened, but the notice warns that saving will be refused.
            if (model.IsBlockedQuestion)
            {
                ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.EditQuestion.Restriction"));
            }

            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult EditQuestionAnswer(QuestionAnswerModel model, bool continueEditing, FormCollection form)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var questionAnswer = _questionnaireService.GetQuestionAnswerById(model.Id);
            if (questionAnswer == null)
                //No answer found with the specified id
                return RedirectToAction("QuestionsList");

            // Again uses the posted IsBlockedQuestion flag; a blocked question sends the user back
            // to this answer's editor without saving.
            if (model.IsBlockedQuestion)
            {
                ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.EditQuestion.Restriction"));
                return RedirectToAction("EditQuestionAnswer", new { id = questionAnswer.Id });
            }

            if (ModelState.IsValid)
            {
                try
                {
                    // QuestionId is copied from the form as well, so after saving the answer
                    // belongs to whatever question id was posted.
                    questionAnswer.QuestionId = model.QuestionId;
                    questionAnswer.AnswerText = model.AnswerText;
                    questionAnswer.DisplayOrder = model.DisplayOrder;
                    questionAnswer.UserInputLimit = model.UserInputLimit;
                    questionAnswer.HasUserInput = model.QuestionType == QuestionTypes.Text || model.QuestionType == QuestionTypes.Enum || model.HasUserInput;
                    questionAnswer.UserInputLabel = model.UserInputLabel;

                    // Cascades only when an active answer is switched off while its question is
                    // active. The answer's flag is changed first, so the Any over the question's
                    // answers below already sees it as inactive.
                    if (questionAnswer.IsActive && !model.IsActive && questionAnswer.Question.IsActive)
                    {
                        questionAnswer.IsActive = model.IsActive;

                        // With no active answer left, the question is switched off, and sections
                        // and questionnaires are then switched off by the same rules as in
                        // EditQuestion. Example: a question with answers A (active) and B
                        // (inactive); switching A off leaves none active, so the question goes
                        // inactive.
                        if (!questionAnswer.Question.Answers.Any(x => x.IsActive))
                        {
                            questionAnswer.Question.IsActive = false;

                            foreach (var section in questionAnswer.Question.QuestionSectionAssociations.Select(a => a.Section).Where(s => s.IsActive))
                            {
                                if (!section.QuestionSectionAssociations.Any(x => x.Question.IsActive))
                                {
                                    section.IsActive = false;
                                    _questionnaireService.UpdateQuestionnaireSection(section);

                                    var questionnaires = _questionnaireService.GetQuesionnairesBySectionId(section.Id, true);

                                    foreach (var q in questionnaires)
                                    {
                                        var sections = _questionnaireService.GetSectionAssociationsByQuestionnaireId(q.Id, 0, int.MaxValue);

                                        if (!sections.Select(qs => qs.QuestionnaireSectionHeader).Any(s => s.IsActive && s.Id != section.Id))
                                        {
                                            q.IsActive = false;
                                            _questionnaireService.UpdateQuestionnaire(q);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Every other transition just copies the posted flag. Switching an answer
                        // on never switches its question, section or questionnaire back on.
                        questionAnswer.IsActive = model.IsActive;
                    }
                    _questionnaireService.UpdateAnswer(questionAnswer);

                    UpdateLocalesQuestionAnswer(questionAnswer, model);

                    SuccessNotification(_localizationService.GetResource("Admin.Questionnaire.QuestionAnswer.Updated"));

                    if (continueEditing)
                    {
                        //selected tab
                        SaveSelectedTabName();

                        return RedirectToAction("EditQuestionAnswer", new { id = questionAnswer.Id });
                    }
                    return RedirectToAction("EditQuestion", new { id = questionAnswer.QuestionId });
                }
                catch (Exception exc)
                {
                    ErrorNotification(exc.Message, false);
                }
            }

            //If we got this far, something failed, redisplay form
            PrepareQuestionAnswerModel(model, questionAnswer);
            return View(model);
        }

        #endregion Question Answer Methods

        #region QuestionnaireSection Methods

        /// <summary>
        /// Section list page. The active filter offers the translated SectionActiveStatus values
        /// directly, without an added All entry.
        /// </summary>
        public ActionResult QuestionnaireSectionHeaderList()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var model = new QuestionnaireSectionHeaderListModel();
            model.ActiveValues = EnumHelper.ToSelectListWithTranslation<SectionActiveStatus>(_localizationService);

            return View(model);
        }

        /// <summary>
        /// Grid endpoint for sections, filtered by search text and active status id, with the
        /// grid's page number minus one as the page index.
        /// </summary>
        [HttpPost]
        public ActionResult QuestionnaireSectionListSearch(DataSourceRequest command, QuestionnaireSectionHeaderListModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var sections = _questionnaireService
                .GetAllQuestionnaireSections(model.SearchText, model.ActiveId, command.Page - 1, command.PageSize);

            var gridModel = new DataSourceResult
            {
                Data = sections.Select(x =>
                {
                    return new QuestionnaireSectionHeaderGridModel
                    {
                        Id = x.Id,
                        SectionName = x.SectionName,
                        IsActive = x.IsActive,
                        IsEditable = !x.IsBlocked
                    };
                }),
                Total = sections.TotalCount
            };

            return new JsonResult
            {
                Data = gridModel
            };
        }

        /// <summary>
        /// Blank create form for a section, with no questions and one empty locale row per
        /// language.
        /// </summary>
        public ActionResult CreateQuestionnaireSection()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var model = new QuestionnaireSectionModel();
            PrepareQuestionnaireSectionModel(model, null);

            //locales
            AddLocales(_languageService, model.Locales);

            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult CreateQuestionnaireSection(QuestionnaireSectionModel model, bool continueEditing, FormCollection form)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            // New sections always start inactive and unblocked. EditQuestionnaireSection allows
            // them to be switched on only once they contain an active question.
            var questionnaireHeaderSection = new QuestionnaireSectionHeader();
            if (ModelState.IsValid)
            {
                try
                {
                    questionnaireHeaderSection.SectionName = model.SectionName;
                    questionnaireHeaderSection.Description = model.Description;
                    questionnaireHeaderSection.IsActive = false;
                    questionnaireHeaderSection.IsBlocked = false;

                    _questionnaireService.InsertQuestionnaireSection(questionnaireHeaderSection);

                    UpdateLocalesQuestionnaireSection(questionnaireHeaderSection, model);

                    SuccessNotification(_localizationService.GetResource("Admin.Questionnaires.QuestionnaireSection.Saved"));

                    if (continueEditing)
                    {
                        //selected tab
                        SaveSelectedTabName();

                        return RedirectToAction("EditQuestionnaireSection", new { id = questionnaireHeaderSection.Id });
                    }
                    return RedirectToAction("QuestionnaireSectionHeaderList");
                }
                catch (Exception exc)
                {
                    ErrorNotification(exc.Message, false);
                }
            }

            //If we got this far, something failed, redisplay form
            PrepareQuestionnaireSectionModel(model, questionnaireHeaderSection);

            return View(model);
        }

        /// <summary>
        /// selectedTabName lets a redirect reopen a given tab of the editor; it is saved only when
        /// supplied. A missing section returns to the list.
        /// </summary>
        public ActionResult EditQuestionnaireSection(int id, string selectedTabName = null)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var section = _questionnaireService.GetQuestionnaireSectionById(id);
            if (section == null)
                //No section found with the specified id
                return RedirectToAction("QuestionnaireSectionHeaderList");

            var model = new QuestionnaireSectionModel();
            PrepareQuestionnaireSectionModel(model, section);

            //locales
            AddLocales(_languageService, model.Locales, (locale, languageId) =>
            {
                locale.SectionName = section.GetLocalized(x => x.SectionName, languageId, false, false);
                locale.Description = section.GetLocalized(x => x.Description, languageId, false, false);
            });

            if (model.IsBlocked)
            {
                ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.QuestionSection.Edit.Restriction"));
            }

            if (selectedTabName != null)
                SaveSelectedTabName(selectedTabName);

            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult EditQuestionnaireSection(QuestionnaireSectionModel model, bool continueEditing, FormCollection form)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var section = _questionnaireService.GetQuestionnaireSectionById(model.Id);
            if (section == null)
                //No section found with the specified id
                return RedirectToAction("QuestionnaireSectionHeaderList");

            // Blocked sections are refused before any validation or change.
            if (section.IsBlocked)
            {
                ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.QuestionSection.Edit.Restriction"));

                return RedirectToAction("EditQuestionnaireSection", new { id = section.Id });
            }

            if (ModelState.IsValid)
            {
                try
                {
                    // Switching a section on requires at least one active question linked to it;
                    // otherwise the action redirects with an error and saves nothing.
                    if (model.IsActive && !section.QuestionSectionAssociations.Any(x => x.Question.IsActive))
                    {
                        ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.QuestionSection.ActiveError"));

                        return RedirectToAction("EditQuestionnaireSection", new { id = section.Id });
                    }

                    // When an active section is switched off, each questionnaire the service
                    // returns for it that has no other active section is switched off first. The
                    // section is excluded by id because its own IsActive only changes further
                    // down.
                    if (section.IsActive && !model.IsActive)
                    {
                        var questionnaires = _questionnaireService.GetQuesionnairesBySectionId(section.Id, true);

                        foreach (var q in questionnaires)
                        {
                            var sections = _questionnaireService.GetSectionAssociationsByQuestionnaireId(q.Id, 0, int.MaxValue);

                            if (!sections.Select(qs => qs.QuestionnaireSectionHeader).Any(s => s.IsActive && s.Id != section.Id))
                            {
                                q.IsActive = false;
                                _questionnaireService.UpdateQuestionnaire(q);
                            }
                        }
                    }

                    // Written only after the checks above, so a refused activation leaves the
                    // stored section unchanged.
                    section.IsActive = model.IsActive;
                    section.SectionName = model.SectionName;
                    section.Description = model.Description;

                    _questionnaireService.UpdateQuestionnaireSection(section);

                    UpdateLocalesQuestionnaireSection(section, model);

                    SuccessNotification(_localizationService.GetResource("Admin.Questionnaires.QuestionnaireSection.Updated"));

                    if (continueEditing)
                    {
                        //selected tab
                        SaveSelectedTabName();

                        return RedirectToAction("EditQuestionnaireSection", new { id = section.Id });
                    }
                    return RedirectToAction("QuestionnaireSectionHeaderList");
                }
                catch (Exception exc)
                {
                    ErrorNotification(exc.Message, false);
                }
            }

            //If we got this far, something failed, redisplay form
            PrepareQuestionnaireSectionModel(model, section);
            return View(model);
        }

        /// <summary>
        /// Add-question form for a section. A missing section returns to the list, and a blocked
        /// one goes back to its editor.
        /// </summary>
        public ActionResult AddQuestionToSection(int sectionId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var section = _questionnaireService.GetQuestionnaireSectionById(sectionId);

            if (section == null)
                return RedirectToAction("QuestionnaireSectionHeaderList");

            if (section.IsBlocked)
            {
                ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.QuestionSection.Edit.Restriction"));

                return RedirectToAction("EditQuestionnaireSection", new { id = section.Id });
            }

            var model = new QuestionSectionModel();
            // SectionId is set before PrepareQuestionSectionAssociationModel because that helper
            // uses it to leave already linked questions out of the dropdown.
            model.SectionId = sectionId;

            PrepareQuestionSectionAssociationModel(model, null);

            return View(model);
        }

        /// <summary>
        /// Links the chosen question to the section with its order and required flag. The blocked
        /// check reads IsBlockedSection from the posted model.
        /// </summary>
        [FormValueRequired("save")]
        public ActionResult AddQuestionToSection(QuestionSectionModel model, FormCollection form)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            if (model.IsBlockedSection)
            {
                ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.QuestionSection.Edit.Restriction"));

                return RedirectToAction("EditQuestionnaireSection", new { id = model.SectionId });
            }

            var questionSection = new QuestionSectionAssociation();
            if (ModelState.IsValid)
            {
                try
                {
                    // A non-null result means this question is already linked to the section. In
                    // that case the duplicate notice is shown and the form reopens, so each pair
                    // exists at most once.
                    var questionSectionAssociations = _questionnaireService.GetQuestionSectionAssociation(model.SectionId, model.QuestionId);

                    if (questionSectionAssociations != null)
                    {
                        ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.QuestionSection.DuplicateAssociation"));

                        return RedirectToAction("AddQuestionToSection", new { sectionId = model.SectionId });
                    }

                    questionSection.QuestionID = model.QuestionId;
                    questionSection.SectionID = model.SectionId;
                    questionSection.DisplayOrder = model.DisplayOrder;
                    questionSection.Required = model.Required;

                    _questionnaireService.InsertQuestionSectionAssociation(questionSection);

                    SuccessNotification(_localizationService.GetResource("Admin.Questionnaire.QuestionSection.Created"));

                    // On success the user returns to the section editor, whose question grid shows
                    // the new link.
                    return RedirectToAction("EditQuestionnaireSection", new { id = model.SectionId });
                }
                catch (Exception exc)
                {
                    ErrorNotification(exc.Message, false);
                }
            }

            //If we got this far, something failed, redisplay form
            PrepareQuestionSectionAssociationModel(model, null);
            return View(model);
        }

        /// <summary>
        /// Grid of the questions in a section, paged with the grid's page number minus one.
        /// Question text is passed through StripHTML for display, and the type column shows the
        /// localized type description.
        /// </summary>
        [HttpPost]
        public ActionResult GetQuestionSectionAssociations(DataSourceRequest command, int sectionId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var associations = _questionnaireService.GetQuestionSectionAssociationBySectionId(sectionId, command.Page - 1, command.PageSize);

            var gridModel = new DataSourceResult
            {
                Data = associations.Select(x =>
                {
                    return new QuestionSectionAssociationGridModel
                    {
                        Id = x.Id,
                        QuestionID = x.QuestionID,
                        SectionID = x.SectionID,
                        QuestionText = CharacterReplaceHelper.StripHTML(x.Question.QuestionText),
                        QuestionType = _localizationService.GetResource(EnumHelper.GetDescription((QuestionTypes)x.Question.QuestionTypeId)),
                        DisplayOrder = x.DisplayOrder,
                        Required = x.Required
                    };
                }),
                Total = associations.TotalCount
            };

            return new JsonResult
            {
                Data = gridModel
            };
        }

        /// <summary>
        /// Inline grid update of a link's display order and required flag. A blocked section is
        /// turned into a model error, and all errors go back in DataSourceResult.Errors for the
        /// grid to show; success returns an empty JSON result.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateQuestionSectionAssociation(QuestionSectionModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            if (model.IsBlockedSection)
            {
                ModelState.AddModelError(string.Empty, _localizationService.GetResource("Admin.Questionnaire.QuestionSection.Edit.Restriction"));
            }

            if (!ModelState.IsValid)
            {
                return Json(new DataSourceResult { Errors = ModelState.SerializeErrors() });
            }

            // The link is looked up by section and question ids, not by its own Id. A missing link
            // returns plain text content instead of JSON.
            var questionSectionAssociations = _questionnaireService.GetQuestionSectionAssociation(model.SectionId, model.QuestionId);
            if (questionSectionAssociations == null)
                return Content(_localizationService.GetResource("Admin.Questionnaire.QuestionSection.UpdateError"));

            questionSectionAssociations.DisplayOrder = model.DisplayOrder;
            questionSectionAssociations.Required = model.Required;

            _questionnaireService.UpdateQuestionSectionAssociation(questionSectionAssociations);

            return new NullJsonResult();
        }

        /// <summary>
        /// Grid delete of one question from a section, refused with a grid error when the section
        /// is blocked.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteQuestionSectionAssociation(int sectionId, int questionId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var sectionQuestionAssociation = _questionnaireService.GetQuestionSectionAssociation(sectionId, questionId);

            if (sectionQuestionAssociation == null)
                return Content(_localizationService.GetResource("Admin.Questionnaire.QuestionSection.DeleteError"));

            if (sectionQuestionAssociation.Section.IsBlocked)
            {
                ModelState.AddModelError(string.Empty, _localizationService.GetResource("Admin.Questionnaire.QuestionSection.Edit.Restriction"));

                return Json(new DataSourceResult { Errors = ModelState.SerializeErrors() });
            }

            var section = sectionQuestionAssociation.Section;

            // Runs before the delete, so the question being removed is excluded by id. If no other
            // question is active while the section is active, the section is switched off,
            // followed by any questionnaire left without another active section. Example: a
            // section with questions 3 (active) and 8 (inactive); removing 3 switches the section
            // off.
            if (!section.QuestionSectionAssociations.Select(qs => qs.Question).Any(q => q.IsActive && q.Id != questionId) && section.IsActive)
            {
                section.IsActive = false;

                _questionnaireService.UpdateQuestionnaireSection(section);

                var questionnaires = _questionnaireService.GetQuesionnairesBySectionId(section.Id, true);

                foreach (var q in questionnaires)
                {
                    var sections = _questionnaireService.GetSectionAssociationsByQuestionnaireId(q.Id, 0, int.MaxValue);

                    if (!sections.Select(qs => qs.QuestionnaireSectionHeader).Any(s => s.IsActive && s.Id != section.Id))
                    {
                        q.IsActive = false;
                        _questionnaireService.UpdateQuestionnaire(q);
                    }
                }
            }

            // The link itself is removed only after the cascade has read the section's links.
            _questionnaireService.DeleteQuestionSectionAssociation(sectionQuestionAssociation);
            SuccessNotification(_localizationService.GetResource("Admin.Questionnaire.QuestionSection.Deleted"));

            return new NullJsonResult();
        }

        #endregion QuestionnaireSection Methods

        #region Questionnaire Methods

        /// <summary>
        /// Questionnaire list page. Both filters start with an All entry of value "0", and their
        /// texts reuse the question list's resource keys.
        /// </summary>
        public ActionResult QuestionnaireList()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var model = new QuestionnaireListModel();
            model.AvailableStatusValues.Add(new SelectListItem
            {
                Value = "0",
                Text = _localizationService.GetResource("Questionnaire.Question.Status.All")
            });

            model.AvailableStatusValues.AddRange(EnumHelper.ToSelectListWithTranslation<QuestionnaireStatus>(_localizationService));

            model.AvailableQuestionnaireTypes.Add(new SelectListItem
            {
                Value = "0",
                Text = _localizationService.GetResource("Questionnaire.Question.Type.All")
            });

            model.AvailableQuestionnaireTypes.AddRange(EnumHelper.ToSelectListWithTranslation<QuestionnaireTypes>(_localizationService));
            return View(model);
        }

        /// <summary>
        /// Grid endpoint for questionnaires. The page index is the grid's page number minus one,
        /// and a type filter of 0 becomes null, meaning no type condition.
        /// </summary>
        [HttpPost]
        public ActionResult QuestionnaireListSearch(DataSourceRequest command, QuestionnaireListModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var questionnaires = _questionnaireService.GetAllQuestionnaires(
                model.SearchTerm,
                model.StatusId,
                model.QuestionnaireTypeId == 0 ? null : (QuestionnaireTypes?)model.QuestionnaireTypeId,
                command.Page - 1,
                command.PageSize);

            var gridModel = new DataSourceResult
            {
                Data = questionnaires.Select(x =>
                {
                    var item = new QuestionnaireGridModel();
                    item.Id = x.Id;
                    item.QuestionnaireName = x.QuestionnaireName;
                    // The type column parses the stored SystemName into QuestionnaireTypes and
                    // shows its localized description. An unknown name throws inside this
                    // projection.
                    item.QuestionnaireType = _localizationService.GetResource(EnumHelper.GetDescription((QuestionnaireTypes)Enum.Parse(typeof(QuestionnaireTypes), x.QuestionnaireType.SystemName)));
                    item.IsActive = x.IsActive;
                    item.IsEditable = !x.IsBlocked;

                    return item;
                }),
                Total = questionnaires.TotalCount
            };

            return new JsonResult
            {
                Data = gridModel
            };
        }

        /// <summary>
        /// Blank create form for a questionnaire, with its dropdowns and one empty locale row per
        /// language.
        /// </summary>
        public ActionResult CreateQuestionnaire()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var model = new QuestionnaireHeaderModel();
            PrepareQuestionnaire(model, null);

            //locales
            AddLocales(_languageService, model.Locales);

            return View(model);
        }

        /// <summary>
        /// Validation runs in a fixed order before anything is built: no dot in the name, at most
        /// one active Medical_Report, and unique names for MedicalDocument. Each failure adds a
        /// model error, so the ModelState test below blocks the insert.
        /// </summary>
        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult CreateQuestionnaire(QuestionnaireHeaderModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            if (model.QuestionnaireName.Contains("."))
            {
                ModelState.AddModelError("QuestionnaireName", _localizationService.GetResource("QuestionnaireName.Restrictions.Dot"));
            }

            // The posted type id is cast to QuestionnaireTypes, and its name loads the type
            // entity. The code below reads type.SystemName without a null check, so a type must
            // exist under that name.
            var type = _questionnaireService.GetQuestionnaireTypeBySystemName(((QuestionnaireTypes)model.QuestionnaireTypeId).ToString());

            // Only one active Medical_Report questionnaire may exist. Creating it as active while
            // another active one exists adds both a notification and a model error, so nothing is
            // saved.
            if (type.SystemName == QuestionnaireTypes.Medical_Report.ToString() && model.IsActive)
            {
                var questionnaires = _questionnaireService.GetQuestionnairesByType(QuestionnaireTypes.Medical_Report, true);

                if (questionnaires.Any())
                {
                    ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.EnableMedicalReport.Restriction"));
                    ModelState.AddModelError(string.Empty, _localizationService.GetResource("Admin.Questionnaire.EnableMedicalReport.Restriction"));
                }
            }

            // MedicalDocument names must be unique, first for the main name and then for each
            // non-empty locale name in its own language, stopping at the first clash. Example: the
            // main name is unique but the name for language 2 is taken, so the loop ends with
            // unique false and a field error is added.
            if (type.SystemName == QuestionnaireTypes.MedicalDocument.ToString())
            {
                var unique = _questionnaireService.IsQuestionnaireNameUnique(model.QuestionnaireName);
                foreach (var localizedModel in model.Locales.Where(x => !string.IsNullOrEmpty(x.QuestionnaireName)).ToList())
                {
                    if (!unique)
                    {
                        break;
                    }

                    // IndexOf finds the current locale row again, so the check uses that row's own
                    // name and language id.
                    unique = _questionnaireService.IsQuestionnaireNameUnique(model.Locales[model.Locales.IndexOf(localizedModel)].QuestionnaireName,
                         model.Locales[model.Locales.IndexOf(localizedModel)].LanguageId);
                }

                if (!unique)
                {
                    ModelState.AddModelError("QuestionnaireName", _localizationService.GetResource("Admin.Questionnaire.MedicalDocument.UniqueName.Error"));
                }
            }

            var questionnaire = new QuestionnaireHeader();
            if (ModelState.IsValid)
            {
                try
                {
                    questionnaire.QuestionnaireName = model.QuestionnaireName;
                    questionnaire.QuestionnaireTypeId = type.Id;
                    questionnaire.Description = model.Description;
                    questionnaire.PatientConsent = model.PatientConsent;
                    questionnaire.IsBlocked = false;

                    // Medical_Report and MedicalDocument are never shown by default or required
                    // before consultation, and they take the posted issue obligation.
                    // General_Patient takes the posted flags and is always Optional. For any other
                    // type none of these three fields is set here.
                    if (type.SystemName.Equals(QuestionnaireTypes.Medical_Report.ToString()) || type.SystemName.Equals(QuestionnaireTypes.MedicalDocument.ToString()))
                    {
                        questionnaire.ShowDefaultToAppointment = false;
                        questionnaire.RequiredBeforeConsultation = false;
                        questionnaire.IssueObligation = model.IssueObligationTypeId;
                    }
                    else if (type.SystemName.Equals(QuestionnaireTypes.General_Patient.ToString()))
                    {
                        questionnaire.ShowDefaultToAppointment = model.ShowDefaultToAppointment;
                        questionnaire.RequiredBeforeConsultation = model.RequiredBeforeConsultation;
                        questionnaire.IssueObligation = (int)IssueObligationTypes.Optional;
                    }

                    // Any obligation other than Optional gets FinishDuringConsultationDateUTC
                    // stamped with the current UTC time when the questionnaire is created.
                    if (questionnaire.IssueObligation != (int)IssueObligationTypes.Optional)
                    {
                        questionnaire.FinishDuringConsultationDateUTC = DateTime.UtcNow;
                    }

                    // The insert comes before UpdateLocalesQuestionnaire, so the localized texts
                    // are saved against the stored questionnaire and its Id is ready for the
                    // redirect.
                    _questionnaireService.InsertQuestionnaire(questionnaire);

                    UpdateLocalesQuestionnaire(questionnaire, model);

                    SuccessNotification(_localizationService.GetResource("Admin.Questionnaire.Created"));

                    if (continueEditing)
                    {
                        //selected tab
                        SaveSelectedTabName();

                        return RedirectToAction("EditQuestionnaire", new { id = questionnaire.Id });
                    }
                    return RedirectToAction("QuestionnaireList");
                }
                catch (Exception exc)
                {
                    ErrorNotification(exc.Message, false);
                }
            }

            //If we got this far, something failed, redisplay form
            PrepareQuestionnaire(model, questionnaire);
            return View(model);
        }

        /// <summary>
        /// Opens a stored questionnaire with the specialty/doctor summary and each language's saved
        /// name, description and consent text. A missing id returns to the list.
        /// </summary>
        public ActionResult EditQuestionnaire(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var questionnaire = _questionnaireService.GetQuestionnaireById(id);

            if (questionnaire == null)
                return RedirectToAction("QuestionnaireList");

            var model = new QuestionnaireHeaderModel();

            PrepareQuestionnaire(model, questionnaire);

            //locales
            AddLocales(_languageService, model.Locales, (locale, languageId) =>
            {
                locale.QuestionnaireName = questionnaire.GetLocalized(x => x.QuestionnaireName, languageId, false, false);
                locale.Description = questionnaire.GetLocalized(x => x.Description, languageId, false, false);
                locale.PatientConsent = questionnaire.GetLocalized(x => x.PatientConsent, languageId, false, false);
            });

            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult EditQuestionnaire(QuestionnaireHeaderModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var questionnaire = _questionnaireService.GetQuestionnaireById(model.Id);

            if (questionnaire == null)
                return RedirectToAction("QuestionnaireList");

            // Blocked questionnaires are refused before any validation or change.
            if (questionnaire.IsBlocked)
            {
                ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.EditQuestionnaire.Restriction"));

                return RedirectToAction("EditQuestionnaire", new { id = questionnaire.Id });
            }

            if (model.QuestionnaireName.Contains("."))
            {
                ModelState.AddModelError("QuestionnaireName", _localizationService.GetResource("QuestionnaireName.Restrictions.Dot"));
            }

            // The type entity is loaded from the posted type id, as in CreateQuestionnaire, and is
            // read without a null check below.
            var type = _questionnaireService.GetQuestionnaireTypeBySystemName(((QuestionnaireTypes)model.QuestionnaireTypeId).ToString());

            if (type.SystemName == QuestionnaireTypes.MedicalDocument.ToString())
            {
                // The same uniqueness walk as on create, but this questionnaire's id is passed to
                // every check.
                var unique = _questionnaireService.IsQuestionnaireNameUnique(model.QuestionnaireName, null, questionnaire.Id);
                foreach (var localizedModel in model.Locales.Where(x => !string.IsNullOrEmpty(x.QuestionnaireName)).ToList())
                {
                    if (!unique)
                    {
                        break;
                    }

                    unique = _questionnaireService.IsQuestionnaireNameUnique(model.Locales[model.Locales.IndexOf(localizedModel)].QuestionnaireName,
                         model.Locales[model.Locales.IndexOf(localizedModel)].LanguageId, questionnaire.Id);
                }

                if (!unique)
                {
                    ModelState.AddModelError("QuestionnaireName", _localizationService.GetResource("Admin.Questionnaire.MedicalDocument.UniqueName.Error"));
                }
            }

            // These checks run only when the questionnaire is posted as active and its type is
            // changing; an unchanged type skips them. Changing to Medical_Report is refused while
            // any active Medical_Report exists, and changing to General_Patient or Wellness needs
            // at least one specialty/doctor link. Each refusal redirects at once.
            if (model.IsActive && !type.SystemName.Equals(questionnaire.QuestionnaireType.SystemName))
            {
                if (model.QuestionnaireTypeId == (int)QuestionnaireTypes.Medical_Report)
                {
                    var questionnaires = _questionnaireService.GetQuestionnairesByType(QuestionnaireTypes.Medical_Report, true);
                    if (questionnaires.FirstOrDefault() != null)
                    {
                        ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.EnableMedicalReport.Restriction"));
                        return RedirectToAction("EditQuestionnaire", new { id = questionnaire.Id });
                    }
                }

                if (type.SystemName.Equals(QuestionnaireTypes.General_Patient.ToString()) || type.SystemName.Equals(QuestionnaireTypes.Wellness.ToString()))
                {
                    var specialtiesDoctors = _questionnaireService.GetQuestionnaireSpecialtyDoctorAssociationsByQuestionnaireId(questionnaire.Id);

                    if (!specialtiesDoctors.Any())
                    {
                        ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.ActivateQuestionnaire.AssociationsRestriction"));
                        return RedirectToAction("EditQuestionnaire", new { id = questionnaire.Id });
                    }
                }
            }

            if (ModelState.IsValid)
            {
                try
                {
                    questionnaire.QuestionnaireName = model.QuestionnaireName;
                    questionnaire.QuestionnaireTypeId = type.Id;
                    questionnaire.Description = model.Description;
                    questionnaire.PatientConsent = model.PatientConsent;

                    if (type.SystemName.Equals(QuestionnaireTypes.Medical_Report.ToString()) || type.SystemName.Equals(QuestionnaireTypes.MedicalDocument.ToString()))
                    {
                        questionnaire.ShowDefaultToAppointment = false;
                        questionnaire.RequiredBeforeConsultation = false;
                        // The date follows changes of obligation: a change from Optional to
                        // anything else stamps the current time, a change to Optional clears it,
                        // and a change between two non-Optional values keeps the old stamp.
                        // Example: Optional to a mandatory value sets the date, and switching back
                        // to Optional sets it to null.
                        if (questionnaire.IssueObligation != model.IssueObligationTypeId)
                        {
                            if (questionnaire.IssueObligation == (int)IssueObligationTypes.Optional)
                            {
                                questionnaire.FinishDuringConsultationDateUTC = DateTime.UtcNow;
                            }
                            else if (model.IssueObligationTypeId == (int)IssueObligationTypes.Optional)
                            {
                                questionnaire.FinishDuringConsultationDateUTC = null;
                            }
                        }

                        // Assigned only after the comparison above, which needs the old value.
                        questionnaire.IssueObligation = model.IssueObligationTypeId;
                    }
                    else if (type.SystemName.Equals(QuestionnaireTypes.General_Patient.ToString()))
                    {
                        questionnaire.ShowDefaultToAppointment = model.ShowDefaultToAppointment;
                        questionnaire.RequiredBeforeConsultation = model.RequiredBeforeConsultation;
                        questionnaire.IssueObligation = (int)IssueObligationTypes.Optional;
                    }

                    _questionnaireService.UpdateQuestionnaire(questionnaire);

                    UpdateLocalesQuestionnaire(questionnaire, model);

                    SuccessNotification(_localizationService.GetResource("Admin.Questionnaire.Updated"));

                    if (continueEditing)
                    {
                        //selected tab
                        SaveSelectedTabName("tab-info");

                        return RedirectToAction("EditQuestionnaire", new { id = questionnaire.Id });
                    }

                    return RedirectToAction("QuestionnaireList");
                }
                catch (Exception exc)
                {
                    ErrorNotification(exc.Message, false);
                }
            }

            //If we got this far, something failed, redisplay form
            PrepareQuestionnaire(model, questionnaire);
            return View(model);
        }

        /// <summary>
        /// Builds the full questionnaire structure through the service for a read-only preview. An
        /// unknown id renders the view with a null model.
        /// </summary>
        public ActionResult PreviewQuestionnaire(int questionnaireHeaderId)
        {
            var questionnaireHeader = _questionnaireService.GetQuestionnaireById(questionnaireHeaderId);
            Albelio.Services.Questionnaire.Questionnaire questionnaire = null;

            if (questionnaireHeader != null)
            {
                questionnaire = _questionnaireService.BuildQuestionnaire(questionnaireHeader);
            }

            return View(questionnaire);
        }

        /// <summary>
        /// Switching a questionnaire on has three checks: at least one attached section must be
        /// active, a Medical_Report may not be switched on while the service returns an active one,
        /// and General_Patient or Wellness needs a specialty/doctor link. Each failure redirects to
        /// the editor with a notice and leaves the flag unchanged.
        /// </summary>
        public ActionResult MarkQuestionnaireAsActive(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var questionnaireHeader = this._questionnaireService.GetQuestionnaireById(id);
            var sections = this._questionnaireService.GetSectionAssociationsByQuestionnaireId(id, 0, int.MaxValue);

            if (!sections.Any(s => s.QuestionnaireSectionHeader.IsActive))
            {
                ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.ActivateQuestionnaire.SectionsRestriction"));

                return RedirectToAction("EditQuestionnaire", new { id = questionnaireHeader.Id });
            }

            if (questionnaireHeader.QuestionnaireType.SystemName.Equals(QuestionnaireTypes.Medical_Report.ToString()))
            {
                // FirstOrDefault gives the first active Medical_Report returned by the service, or
                // null when there is none.
                var otherQuestionnaireHeader = _questionnaireService.GetQuestionnairesByType(QuestionnaireTypes.Medical_Report, true).FirstOrDefault();

                if (otherQuestionnaireHeader != null)
                {
                    ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.EnableMedicalReport.Restriction"));

                    return RedirectToAction("EditQuestionnaire", new { id = questionnaireHeader.Id });
                }
            }

            if (questionnaireHeader.QuestionnaireType.SystemName.Equals(QuestionnaireTypes.General_Patient.ToString()) || questionnaireHeader.QuestionnaireType.SystemName.Equals(QuestionnaireTypes.Wellness.ToString()))
            {
                var specialtiesDoctors = _questionnaireService.GetQuestionnaireSpecialtyDoctorAssociationsByQuestionnaireId(questionnaireHeader.Id);

                if (!specialtiesDoctors.Any())
                {
                    ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.ActivateQuestionnaire.AssociationsRestriction"));

                    return RedirectToAction("EditQuestionnaire", new { id = questionnaireHeader.Id });
                }
            }

            // Saved before the NutritionType step, so the questionnaire is already stored as
            // active when the service assigns it to customers.
            questionnaireHeader.IsActive = true;
            _questionnaireService.UpdateQuestionnaire(questionnaireHeader);

            // Assign the questionnaire to the customers
            if (questionnaireHeader.QuestionnaireType.SystemName.Equals(QuestionnaireTypes.NutritionType.ToString()))
            {
                // Only NutritionType questionnaires trigger this service call; every other type is
                // just saved as active.
                _questionnaireService.AssignGeneralPatientQuestionnaireToCustomers(questionnaireHeader.Id);
            }

            SuccessNotification(_localizationService.GetResource("Admin.Questionnaire.ActivateQuestionnaire.Success"));

            // Every outcome returns to the questionnaire editor, using the id from the route.
            return RedirectToAction("EditQuestionnaire", new { id });
        }

        /// <summary>
        /// Switching a questionnaire off has no preconditions, and nothing cascades down to its
        /// sections or questions.
        /// </summary>
        public ActionResult MarkQuestionnaireAsInactive(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var questionnaireHeader = this._questionnaireService.GetQuestionnaireById(id);
            questionnaireHeader.IsActive = false;
            _questionnaireService.UpdateQuestionnaire(questionnaireHeader);

            SuccessNotification(_localizationService.GetResource("Admin.Questionnaire.DisableQuestionnaire.Success"));

            return RedirectToAction("EditQuestionnaire", new { id });
        }

        /// <summary>
        /// Grid of the sections attached to a questionnaire, with the section name, order, name
        /// visibility and required flag, paged with the grid's page number minus one.
        /// </summary>
        [HttpPost]
        public ActionResult GetQuestionnaireSectionAssociations(DataSourceRequest command, int questionnaireId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var sections = this._questionnaireService.GetSectionAssociationsByQuestionnaireId(questionnaireId, command.Page - 1, command.PageSize);
            var gridModel = new DataSourceResult
            {
                Data = sections.Select(x =>
                {
                    return new QuestionnaireSectionAssociationGridModel
                    {
                        Id = x.Id,
                        SectionID = x.SectionID,
                        QuestionnaireID = x.QuestionnaireID,
                        SectionName = x.QuestionnaireSectionHeader.SectionName,
                        DisplayOrder = x.DisplayOrder,
                        DisplaySectionName = x.DisplaySectionName,
                        Required = x.Required
                    };
                }),
                Total = sections.TotalCount
            };

            return new JsonResult
            {
                Data = gridModel
            };
        }

        /// <summary>
        /// Inline update of a section link, keyed by questionnaire and section ids.
        /// IsBlockedQuestionnaire comes from the posted row and becomes a model error, so the grid
        /// shows it.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateQuestionnaireSectionAssociation(QuestionnaireSectionAssociationModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            if (model.IsBlockedQuestionnaire)
            {
                ModelState.AddModelError(string.Empty, _localizationService.GetResource("Admin.Questionnaire.EditQuestionnaire.Restriction"));
            }

            if (!ModelState.IsValid)
            {
                return Json(new DataSourceResult { Errors = ModelState.SerializeErrors() });
            }

            var sectionAssociation = this._questionnaireService.GetQuestionnaireSectionAssociation(model.QuestionnaireID, model.SectionID);

            if (sectionAssociation == null)
                return Content(_localizationService.GetResource("Admin.Questionnaire.SectionAssociation.UpdateError"));

            sectionAssociation.DisplayOrder = model.DisplayOrder;
            sectionAssociation.DisplaySectionName = model.DisplaySectionName;
            sectionAssociation.Required = model.Required;

            _questionnaireService.UpdateQuestionnaireSectionAssociation(sectionAssociation);

            return new NullJsonResult();
        }

        /// <summary>
        /// Removes a section link. A blocked questionnaire is refused with a grid error, and a
        /// missing link returns plain text.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteQuestionnaireSectionAssociation(int questionnaireId, int sectionId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var sectionAssociation = this._questionnaireService.GetQuestionnaireSectionAssociation(questionnaireId, sectionId);

            if (sectionAssociation == null)
                return Content(_localizationService.GetResource("Admin.Questionnaire.SectionAssociation.DeleteError"));

            if (sectionAssociation.QuestionnaireHeader.IsBlocked)
            {
                ModelState.AddModelError(string.Empty, _localizationService.GetResource("Admin.Questionnaire.EditQuestionnaire.Restriction"));

                return Json(new DataSourceResult { Errors = ModelState.SerializeErrors() });
            }

            // The questionnaire is kept in a local before the delete and used for the update
            // afterwards.
            var questionnaire = sectionAssociation.QuestionnaireHeader;
            _questionnaireService.DeleteQuestionnaireSectionAssociation(sectionAssociation);

            // The remaining links are read after the delete, so no exclusion is needed. If none of
            // the remaining sections is active, the questionnaire is switched off. Example:
            // removing the only active section switches it off, while removing an inactive one
            // while another active section remains leaves it active.
            var sections = this._questionnaireService.GetSectionAssociationsByQuestionnaireId(questionnaireId, 0, int.MaxValue);

            if (!sections.Any(s => s.QuestionnaireSectionHeader.IsActive))
            {
                questionnaire.IsActive = false;
                _questionnaireService.UpdateQuestionnaire(questionnaire);
            }

            return new NullJsonResult();
        }

        /// <summary>
        /// Blocked state is read from storage here, and a missing questionnaire counts as not
        /// blocked. The dropdown is prepared before the check, and a blocked questionnaire
        /// redirects to its editor.
        /// </summary>
        public ActionResult CreateQuestionnaireSectionAssociation(int questionnaireId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var model = new QuestionnaireSectionAssociationModel() { QuestionnaireID = questionnaireId };
            model.IsBlockedQuestionnaire = _questionnaireService.GetQuestionnaireById(questionnaireId)?.IsBlocked ?? false;

            PrepareQuestionnaireSectionAssociation(model);

            // New links show the section name unless the user unchecks it.
            model.DisplaySectionName = true;

            if (model.IsBlockedQuestionnaire)
            {
                ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.EditQuestionnaire.Restriction"));

                return RedirectToAction("EditQuestionnaire", new { id = model.QuestionnaireID });
            }

            return View(model);
        }

        [HttpPost]
        public ActionResult CreateQuestionnaireSectionAssociation(QuestionnaireSectionAssociationModel model, FormCollection form)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            // This post reads IsBlockedQuestionnaire from the posted model and redirects a blocked
            // questionnaire to its editor.
            if (model.IsBlockedQuestionnaire)
            {
                ErrorNotification(_localizationService.GetResource("Admin.Questionnaire.EditQuestionnaire.Restriction"));

                return RedirectToAction("EditQuestionnaire", new { id = model.QuestionnaireID });
            }

            // Drops any validation state for Id, which a new link does not have yet, so it cannot
            // make ModelState invalid.
            ModelState.Remove("Id");

            var sectionAssociation = new QuestionnaireSectionAssociation();

            if (ModelState.IsValid)
            {
                try
                {
                    sectionAssociation.SectionID = model.SectionID;
                    sectionAssociation.QuestionnaireID = model.QuestionnaireID;
                    sectionAssociation.Required = model.Required;
                    sectionAssociation.DisplayOrder = model.DisplayOrder;
                    sectionAssociation.DisplaySectionName = model.DisplaySectionName;

                    _questionnaireService.InsertQuestionnaireSectionAssociation(sectionAssociation);

                    // Reopens the questionnaire editor on its sections tab after a successful
                    // insert.
                    SaveSelectedTabName("questionnaire-sections");
                    SuccessNotification(_localizationService.GetResource("Admin.Questionnaire.SectionAssociation.Associated"));

                    return RedirectToAction("EditQuestionnaire", new { id = model.QuestionnaireID });
                }
                catch (Exception exc)
                {
                    ErrorNotification(exc.Message, false);
                }
            }

            //If we got this far, something failed, redisplay form
            PrepareQuestionnaireSectionAssociation(model);
            return View(model);
        }

        /// <summary>
        /// Empty form with all specialties and all doctors preselected and no questionnaire id set.
        /// </summary>
        public ActionResult AddQuestionnaireSpecialtyDoctorAssociation()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var model = new QuestionnaireSpecialtyDoctorAssociationModel();

            PrepareQuestionnaireSpecialtyDoctorAssociation(model, null);

            return View(model);
        }

        [HttpPost, FormValueRequired("save")]
        public ActionResult AddQuestionnaireSpecialtyDoctorAssociation(QuestionnaireSpecialtyDoctorAssociationModel model, FormCollection form)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var questionnaireSpecialtyDoctorAssociation = new QuestionnaireSpecialtyDoctorAssociation();

            if (ModelState.IsValid)
            {
                try
                {
                    // QuestionnaireID is set once on the shared association object, and
                    // InsertQuestionnaireSpecialtyDoctorAssociations fills the specialty and
                    // doctor ids for each insert.
                    questionnaireSpecialtyDoctorAssociation.QuestionnaireID = model.QuestionnaireId;
                    InsertQuestionnaireSpecialtyDoctorAssociations(model, questionnaireSpecialtyDoctorAssociation);

                    SuccessNotification(_localizationService.GetResource("Admin.Questionnaire.SpecialtyDoctors.Created"));

                    return RedirectToAction("EditQuestionnaire", new { id = questionnaireSpecialtyDoctorAssociation.QuestionnaireID });
                }
                catch (Exception exc)
                {
                    ErrorNotification(exc.Message, false);
                }
            }

            //If we got this far, something failed, redisplay form
            PrepareQuestionnaireSpecialtyDoctorAssociation(model, model.QuestionnaireId);
            return View(model);
        }

        public ActionResult EditQuestionnaireSpecialtyDoctorAssociation(int questionnaireId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            // An id of 0 returns to the questionnaire list instead of opening a form with nothing
            // selected.
            if (questionnaireId == 0)
                return RedirectToAction("QuestionnaireList");

            var model = new QuestionnaireSpecialtyDoctorAssociationModel();

            PrepareQuestionnaireSpecialtyDoctorAssociation(model, questionnaireId);

            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult EditQuestionnaireSpecialtyDoctorAssociation(QuestionnaireSpecialtyDoctorAssociationModel model, bool continueEditing, FormCollection form)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageQuestionnaires))
                return AccessDeniedView();

            var questionnaireSpecialtyDoctorAssociation = new QuestionnaireSpecialtyDoctorAssociation();

            if (ModelState.IsValid)
            {
                try
                {
                    // Edit replaces instead of merging: every existing link of the questionnaire
                    // is deleted first, then the posted selection is inserted, so pairs that are
                    // no longer selected do not stay next to the new ones.
                    _questionnaireService.DeleteQuestionnaireSpecialtyDoctorAssociationsByQuestionnaireId(model.QuestionnaireId);
                    questionnaireSpecialtyDoctorAssociation.QuestionnaireID = model.QuestionnaireId;
                    InsertQuestionnaireSpecialtyDoctorAssociations(model, questionnaireSpecialtyDoctorAssociation);

                    SuccessNotification(_localizationService.GetResource("Admin.Questionnaire.SpecialtyDoctors.Updated"));

                    return RedirectToAction("EditQuestionnaire", new { id = questionnaireSpecialtyDoctorAssociation.QuestionnaireID });
                }
                catch (Exception exc)
                {
                    ErrorNotification(exc.Message, false);
                }
            }

            //If we got this far, something failed, redisplay form
            PrepareQuestionnaireSpecialtyDoctorAssociation(model, model.QuestionnaireId);
            return View(model);
        }

        #endregion Questionnaire SpecialtyDoctorAssociation Methods
    }
}
