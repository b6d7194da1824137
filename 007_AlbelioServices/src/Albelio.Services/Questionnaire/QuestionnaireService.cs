/*
 * Stores and assembles questionnaires: question, answer and section definitions, the link tables
 * between them, per-patient response headers with their answer details, and specialty/doctor and
 * recurrence assignments. Most methods build LINQ queries over the injected repositories, narrow
 * them with optional filters, and then either materialize them or pass them to PagedList. The two
 * BuildQuestionnaire overloads walk from a questionnaire to its active sections, then to each
 * section's active questions and their answers, reusing the getters below; the response overload
 * also looks up one saved detail per answer to mark what was chosen. Response headers are created
 * by the assignment methods, and both insert routines first set IsBlocked on the questionnaire,
 * its sections and their questions. Status filters share one convention: 0 means all, 1 means
 * active and any other value means inactive.
 */
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Questionnaire;
using Albelio.Services.Common;
using Albelio.Services.Doctors;
using Albelio.Services.Events;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using Albelio.Services.Customers;

namespace Albelio.Services.Questionnaire
{
    /// <summary>
    /// Holds no state of its own beyond readonly references to repositories, settings and helper
    /// services, so every query starts again from a repository Table.
    /// </summary>
    public class QuestionnaireService : IQuestionnaireService
    {
        /// <summary>
        /// Repositories for each entity the service reads or writes; query methods start from a
        /// Table here, add Where, Include and OrderBy steps, and materialize at the end.
        /// </summary>
        private readonly IRepository<QuestionnaireSectionHeader> _questionnaireSectionHeaderRepository;
        private readonly IRepository<QuestionSectionAssociation> _questionSectionAssociationRepository;
        private readonly IRepository<QuestionnaireHeader> _questionnaireRepository;
        private readonly IRepository<QuestionnaireType> _questionnaireTypeRepository;
        private readonly IRepository<QuestionnaireSectionAssociation> _questionnaireSectionAssociationRepository;
        private readonly IRepository<QuestionnaireResponseHeader> _questionnaireResponseHeaderRepository;
        private readonly IRepository<QuestionnaireResponseDetail> _questionnaireResponseDetailRepository;
        private readonly IRepository<QuestionnaireSpecialtyDoctorAssociation> _questionnaireSpecialtyDoctorAssociationRepository;
        private readonly IRepository<QuestionnaireRecurrenceDoctorAssociation> _questionnaireRecurrenceDoctorAssociationRepository;
        private readonly IRepository<LocalizedProperty> _localizedPropertyRepository;
        private readonly IRepository<Core.Domain.Questionnaire.Question> _questionRepository;
        private readonly IRepository<QuestionAnswer> _questionAnswerRepository;
        private readonly IRepository<Core.Domain.Customers.Customer> _customerRepository;
        /// <summary>
        /// Supplies the character limit copied into built questionnaires and the
        /// ShowMedicalReportInIndividualTab switch read by MedicalReportActivated.
        /// </summary>
        private readonly OnlinePractitionerSettings _onlinePractitionerSettings;
        /// <summary>
        /// Converts between UTC and user or local time, both for the UpdatedOn display text and for
        /// comparing consultation start dates with a questionnaire's finish date.
        /// </summary>
        private readonly IDateTimeHelper _dateTimeHelper;
        /// <summary>
        /// Loads consultations by id in HasUnfinishedMedicalDocuments and builds patient name lists
        /// for unfinished questionnaire rows.
        /// </summary>
        private readonly IDoctorService _doctorService;
        /// <summary>
        /// Supplies the localized suffix appended to inactive diagnoses in the
        /// patients-by-diagnoses report.
        /// </summary>
        private readonly ILocalizationService _localizationService;
        private readonly IEventPublisher _eventPublisher;

        /// <summary>
        /// Stores each injected dependency without checking it for null, so a null argument
        /// surfaces only when a method that uses that field runs.
        /// </summary>
        public QuestionnaireService(
            IRepository<Core.Domain.Questionnaire.Question> questionRepository,
            IRepository<QuestionnaireSectionHeader> questionnaireSectionHeaderRepository,
            IRepository<QuestionSectionAssociation> questionSectionAssociationRepository,
            IRepository<QuestionnaireHeader> questionnaireRepository,
            IRepository<QuestionnaireType> questionnaireTypeRepository,
            IRepository<QuestionAnswer> questionAnswerRepository,
            IRepository<Core.Domain.Customers.Customer> customerRepository,
            IRepository<QuestionnaireSectionAssociation> questionnaireSectionAssociationRepository,
            IRepository<QuestionnaireResponseHeader> questionnaireResponseHeaderRepository,
            IRepository<QuestionnaireResponseDetail> questionnaireResponseDetailRepository,
            IRepository<QuestionnaireSpecialtyDoctorAssociation> questionnaireSpecialtyDoctorAssociationRepository,
            IRepository<QuestionnaireRecurrenceDoctorAssociation> questionnaireRecurrenceDoctorAssociation,
            IRepository<LocalizedProperty> localizedPropertyRepository,
            OnlinePractitionerSettings onlinePractitionerSettings,
            IDateTimeHelper dateTimeHelper,
            IDoctorService doctorService,
            IEventPublisher eventPublisher,
            ILocalizationService localizationService)
        {
            _questionRepository = questionRepository;
            _questionnaireSectionHeaderRepository = questionnaireSectionHeaderRepository;
            _questionSectionAssociationRepository = questionSectionAssociationRepository;
            _questionnaireRepository = questionnaireRepository;
            _questionnaireTypeRepository = questionnaireTypeRepository;
            _questionAnswerRepository = questionAnswerRepository;
            _customerRepository = customerRepository;
            _questionnaireSectionAssociationRepository = questionnaireSectionAssociationRepository;
            _questionnaireResponseHeaderRepository = questionnaireResponseHeaderRepository;
            _questionnaireResponseDetailRepository = questionnaireResponseDetailRepository;
            _questionnaireSpecialtyDoctorAssociationRepository = questionnaireSpecialtyDoctorAssociationRepository;
            _questionnaireRecurrenceDoctorAssociationRepository = questionnaireRecurrenceDoctorAssociation;
            _localizedPropertyRepository = localizedPropertyRepository;
            _onlinePractitionerSettings = onlinePractitionerSettings;
            _dateTimeHelper = dateTimeHelper;
            _doctorService = doctorService;
            _eventPublisher = eventPublisher;
            _localizationService = localizationService;
        }

        /// <summary>
        /// Filters questions by text, by status and by question type, newest id first. Example:
        /// searchTerm "Pain" with statusId 2 keeps inactive questions whose text contains "pain" in
        /// any casing, and statusId 0 keeps both states.
        /// </summary>
        public IPagedList<Core.Domain.Questionnaire.Question> GetAllQuestions(string searchTerm = null, int statusId = 0, QuestionTypes? questionType = null, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            var query = _questionRepository.Table;

            if (!string.IsNullOrEmpty(searchTerm))
            {
                // Both sides are lower-cased, so the match ignores case whatever the database
                // collation is.
                query = query.Where(c => c.QuestionText.ToLower().Contains(searchTerm.ToLower()));
            }

            switch (statusId)
            {
                case 0:
                    break;
                case 1:
                    query = query.Where(q => q.IsActive);
                    break;
                default:
                    query = query.Where(q => !q.IsActive);
                    break;
            }

            // Enum.IsDefined rejects values cast from integers outside the enum, so such a type
            // leaves the list unfiltered rather than matching nothing.
            if (questionType != null && Enum.IsDefined(typeof(QuestionTypes), questionType))
            {
                // The enum member name is compared with the type's SystemName, so QuestionTypes
                // members must be spelled exactly like the stored system names.
                query = query.Where(q => q.QuestionType.SystemName.Equals(questionType.ToString()));
            }

            // Descending id lists the most recently inserted questions first and gives the pager a
            // fixed order.
            query = query.OrderByDescending(q => q.Id);

            return new PagedList<Core.Domain.Questionnaire.Question>(query, pageIndex, pageSize);
        }

        /// <summary>
        /// Like every write method in this class, rejects null with ArgumentNullException and
        /// otherwise hands the entity to the repository with no further validation or duplicate
        /// check.
        /// </summary>
        public void InsertQuestion(Core.Domain.Questionnaire.Question question)
        {
            if (question == null)
            {
                throw new ArgumentNullException("question");
            }

            _questionRepository.Insert(question);
        }

        public void UpdateQuestion(Core.Domain.Questionnaire.Question question)
        {
            if (question == null)
            {
                throw new ArgumentNullException("question");
            }

            _questionRepository.Update(question);
        }

        /// <summary>
        /// Id 0 returns null without a query; type and category are loaded with the question so
        /// callers can read QuestionType and QuestionCategory directly.
        /// </summary>
        public Core.Domain.Questionnaire.Question GetQuestionById(int questionId)
        {
            if (questionId == 0) return null;
            return _questionRepository.Table.Include(x => x.QuestionType).Include(q => q.QuestionCategory).FirstOrDefault(c => c.Id == questionId);
        }

        /// <summary>
        /// Returns the questions linked to a section through the association table, ordered by the
        /// link's DisplayOrder and then by question id, so equal display orders still come out in a
        /// fixed order. A null isActive returns active and inactive questions alike; otherwise only
        /// questions with that IsActive value remain.
        /// </summary>
        public List<Core.Domain.Questionnaire.Question> GetQuestionsBySectionId(int sectionId, bool? isActive = null)
        {
            var questionsSectionAssociation = _questionSectionAssociationRepository.Table.Where(x => x.SectionID == sectionId).OrderBy(x => x.DisplayOrder).ThenBy(x => x.Question.Id).Select(x => x.Question).Include(x => x.QuestionType);

            if (isActive.HasValue)
            {
                questionsSectionAssociation = questionsSectionAssociation.Where(x => x.IsActive == isActive);
            }

            return questionsSectionAssociation.ToList();
        }

        /// <summary>
        /// Zero returns null without a query; the answer is loaded with its question and that
        /// question's type.
        /// </summary>
        public QuestionAnswer GetQuestionAnswerById(int id)
        {
            if (id == 0) return null;
            return _questionAnswerRepository.Table.Include(x => x.Question.QuestionType).FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Question id 0 gives an empty list rather than null, so callers can enumerate the result
        /// directly. Answers come back by DisplayOrder and then id; a null isActive keeps both
        /// active and inactive answers, which is how both BuildQuestionnaire overloads call it.
        /// </summary>
        public List<QuestionAnswer> GetAnswersByQuestionId(int questionId, bool? isActive = null)
        {
            if (questionId == 0) return new List<QuestionAnswer>();

            var answers = _questionAnswerRepository.Table.Include(x => x.Question.QuestionType).Where(x => x.QuestionId == questionId);

            if (isActive.HasValue)
            {
                answers = answers.Where(x => x.IsActive == isActive);
            }

            return answers.OrderBy(x => x.DisplayOrder).ThenBy(x => x.Id).ToList();
        }

        public void InsertAnswer(QuestionAnswer answer)
        {
            if (answer == null)
            {
                throw new ArgumentNullException("answer");
            }

            _questionAnswerRepository.Insert(answer);
        }

        public void UpdateAnswer(QuestionAnswer answer)
        {
            if (answer == null)
            {
                throw new ArgumentNullException("answer");
            }

            _questionAnswerRepository.Update(answer);
        }

        public void DeleteAnswer(QuestionAnswer answer)
        {
            if (answer == null)
            {
                throw new ArgumentNullException("answer");
            }

            _questionAnswerRepository.Delete(answer);
        }

        /// <summary>
        /// Paged form of GetQuestionSectionAssociationsBySectionId ordered by DisplayOrder; it has
        /// no zero guard, so section id 0 runs the query and returns whatever rows carry SectionID
        /// 0.
        /// </summary>
        public IPagedList<QuestionSectionAssociation> GetQuestionSectionAssociationBySectionId(int sectionId, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            return new PagedList<QuestionSectionAssociation>(_questionSectionAssociationRepository.Table.Where(x => x.SectionID == sectionId).OrderBy(x => x.DisplayOrder), pageIndex, pageSize);
        }

        /// <summary>
        /// Returns the link between one section and one question, or null when they are not linked;
        /// no ordering is applied before FirstOrDefault.
        /// </summary>
        public QuestionSectionAssociation GetQuestionSectionAssociation(int sectionId, int questionId)
        {
            return _questionSectionAssociationRepository.Table.FirstOrDefault(x => x.SectionID == sectionId && x.QuestionID == questionId);
        }

        /// <summary>
        /// Section id 0 gives an empty list without a query; links come back in the section's
        /// DisplayOrder.
        /// </summary>
        public List<QuestionSectionAssociation> GetQuestionSectionAssociationsBySectionId(int sectionId)
        {
            if (sectionId == 0) return new List<QuestionSectionAssociation>();
            return _questionSectionAssociationRepository.Table.Where(c => c.SectionID == sectionId).OrderBy(c => c.DisplayOrder).ToList();
        }

        /// <summary>
        /// Lists every section a question is linked to, ordered by each link's DisplayOrder, which
        /// is a position inside its own section rather than a position across sections.
        /// </summary>
        public List<QuestionSectionAssociation> GetQuestionSectionAssociationsByQuestionId(int questionId)
        {
            if (questionId == 0) return new List<QuestionSectionAssociation>();

            return _questionSectionAssociationRepository.Table.Where(c => c.QuestionID == questionId).OrderBy(c => c.DisplayOrder).ToList();
        }

        /// <summary>
        /// Same null check and direct repository call as the answer write methods; nothing here
        /// verifies that the section and question exist or that the pair is not already linked.
        /// </summary>
        public void InsertQuestionSectionAssociation(QuestionSectionAssociation questionSection)
        {
            if (questionSection == null)
            {
                throw new ArgumentNullException("questionSection");
            }

            _questionSectionAssociationRepository.Insert(questionSection);
        }

        public void UpdateQuestionSectionAssociation(QuestionSectionAssociation questionSection)
        {
            if (questionSection == null)
            {
                throw new ArgumentNullException("questionSection");
            }

            _questionSectionAssociationRepository.Update(questionSection);
        }

        public void DeleteQuestionSectionAssociation(QuestionSectionAssociation questionSection)
        {
            if (questionSection == null)
            {
                throw new ArgumentNullException("questionSection");
            }

            _questionSectionAssociationRepository.Delete(questionSection);
        }

        /// <summary>
        /// Same status convention as GetAllQuestions, but the name search uses Contains without
        /// lower-casing, so whether it ignores case depends on the database collation.
        /// </summary>
        public IPagedList<QuestionnaireSectionHeader> GetAllQuestionnaireSections(string searchText = null, int activeId = 0, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            var query = _questionnaireSectionHeaderRepository.Table;

            if (!string.IsNullOrEmpty(searchText))
            {
                query = query.Where(c => c.SectionName.Contains(searchText));
            }

            switch (activeId)
            {
                case 0:
                    break;
                case 1:
                    query = query.Where(q => q.IsActive);
                    break;
                default:
                    query = query.Where(q => !q.IsActive);
                    break;
            }

            query = query.OrderByDescending(q => q.Id);

            return new PagedList<QuestionnaireSectionHeader>(query, pageIndex, pageSize);
        }

        /// <summary>
        /// Section headers are written as given; blocking flags are set elsewhere, by the response
        /// insert routines.
        /// </summary>
        public void InsertQuestionnaireSection(QuestionnaireSectionHeader section)
        {
            if (section == null)
            {
                throw new ArgumentNullException("section");
            }

            _questionnaireSectionHeaderRepository.Insert(section);
        }

        public void UpdateQuestionnaireSection(QuestionnaireSectionHeader section)
        {
            if (section == null)
            {
                throw new ArgumentNullException("section");
            }

            _questionnaireSectionHeaderRepository.Update(section);
        }

        /// <summary>
        /// Zero returns null without a query.
        /// </summary>
        public QuestionnaireSectionHeader GetQuestionnaireSectionById(int sectionId)
        {
            if (sectionId == 0) return null;
            return _questionnaireSectionHeaderRepository.Table.FirstOrDefault(c => c.Id == sectionId);
        }

        /// <summary>
        /// Turns questionnaire-to-section links into QuestionnaireSection view objects carrying the
        /// localized name and description plus the link's DisplaySectionName flag. Order follows
        /// the link's DisplayOrder with ties broken by section id, and that is the order in which
        /// BuildQuestionnaire renders sections.
        /// </summary>
        public List<QuestionnaireSection> GetQuestionnaireSectionsByQuestionnaireId(int questionnaireId, bool? isActive = null)
        {
            var associations = _questionnaireSectionAssociationRepository.Table.Include(x => x.QuestionnaireSectionHeader).Where(x => x.QuestionnaireID == questionnaireId);
            if (isActive != null)
            {
                associations = associations.Where(x => x.QuestionnaireSectionHeader.IsActive);
            }

            associations = associations.OrderBy(x => x.DisplayOrder).ThenBy(x => x.QuestionnaireSectionHeader.Id);
            var sections = new List<QuestionnaireSection>();

            // Enumerating the query runs it; each link yields a new view object, so callers such
            // as BuildQuestionnaire can blank SectionName or add questions without touching the
            // stored section header.
            foreach (var section in associations)
            {
                var temp = new QuestionnaireSection()
                {
                    Id = section.QuestionnaireSectionHeader.Id,
                    SectionName = section.QuestionnaireSectionHeader.GetLocalized(qs => qs.SectionName),
                    Description = section.QuestionnaireSectionHeader.GetLocalized(qs => qs.Description),
                    DisplaySectionName = section.DisplaySectionName
                };

                sections.Add(temp);
            }

            return sections.ToList();
        }


        /// <summary>
        /// Mirrors GetAllQuestions for questionnaire headers: case-insensitive name search, status
        /// 0/1/other, an optional type matched by enum name against SystemName with undefined
        /// values ignored, and newest id first.
        /// </summary>
        public IPagedList<QuestionnaireHeader> GetAllQuestionnaires(string searchTerm = null, int statusId = 0, QuestionnaireTypes? questionnaireType = null, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            var query = _questionnaireRepository.Table;

            if (!string.IsNullOrEmpty(searchTerm))
            {
                query = query.Where(c => c.QuestionnaireName.ToLower().Contains(searchTerm.ToLower()));
            }

            switch (statusId)
            {
                case 0:
                    break;
                case 1:
                    query = query.Where(q => q.IsActive);
                    break;
                default:
                    query = query.Where(q => !q.IsActive);
                    break;
            }

            if (questionnaireType != null && Enum.IsDefined(typeof(QuestionnaireTypes), questionnaireType))
            {
                query = query.Where(q => q.QuestionnaireType.SystemName.Equals(questionnaireType.ToString()));
            }

            query = query.OrderByDescending(q => q.Id);

            return new PagedList<QuestionnaireHeader>(query, pageIndex, pageSize);
        }

        /// <summary>
        /// Orders by section name, not by DisplayOrder; GetQuestionnaireOrderedQuestions sorts the
        /// result again by DisplayOrder and SectionID before using it.
        /// </summary>
        public IPagedList<QuestionnaireSectionAssociation> GetSectionAssociationsByQuestionnaireId(int questionnaireId, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            return new PagedList<QuestionnaireSectionAssociation>(_questionnaireSectionAssociationRepository.Table.Include(x => x.QuestionnaireSectionHeader).Where(x => x.QuestionnaireID == questionnaireId).OrderBy(x => x.QuestionnaireSectionHeader.SectionName), pageIndex, pageSize);
        }

        /// <summary>
        /// Loads the parent questionnaire header together with the link; returns null when the
        /// questionnaire and section are not linked.
        /// </summary>
        public QuestionnaireSectionAssociation GetQuestionnaireSectionAssociation(int questionnaireId, int sectionId)
        {
            return _questionnaireSectionAssociationRepository.Table.Include(x => x.QuestionnaireHeader).FirstOrDefault(x => x.QuestionnaireID == questionnaireId && x.SectionID == sectionId);
        }

        /// <summary>
        /// Finds the questionnaires a section belongs to through the link table; a null active
        /// returns them all, otherwise only those whose IsActive equals the given value, in no
        /// particular order.
        /// </summary>
        public List<QuestionnaireHeader> GetQuesionnairesBySectionId(int sectionId, bool? active = null)
        {
            var sections = _questionnaireSectionAssociationRepository.Table.Include(qs => qs.QuestionnaireHeader).Where(qs => qs.SectionID == sectionId).Select(a => a.QuestionnaireHeader);
            if (active != null)
            {
                sections = sections.Where(q => q.IsActive == active);
            }

            return sections.ToList();
        }

        /// <summary>
        /// Links a section to a questionnaire as given; DisplayOrder and DisplaySectionName on the
        /// link control the section's position and whether its name is shown in built
        /// questionnaires.
        /// </summary>
        public void InsertQuestionnaireSectionAssociation(QuestionnaireSectionAssociation questionnaireSectionAssociation)
        {
            if (questionnaireSectionAssociation == null)
            {
                throw new ArgumentNullException("questionnaireSectionAssociation");
            }

            _questionnaireSectionAssociationRepository.Insert(questionnaireSectionAssociation);
        }

        public void UpdateQuestionnaireSectionAssociation(QuestionnaireSectionAssociation questionnaireSectionAssociation)
        {
            if (questionnaireSectionAssociation == null)
            {
                throw new ArgumentNullException("questionnaireSectionAssociation");
            }

            _questionnaireSectionAssociationRepository.Update(questionnaireSectionAssociation);
        }

        public void DeleteQuestionnaireSectionAssociation(QuestionnaireSectionAssociation questionnaireSectionAssociation)
        {
            if (questionnaireSectionAssociation == null)
            {
                throw new ArgumentNullException("questionnaireSectionAssociation");
            }

            _questionnaireSectionAssociationRepository.Delete(questionnaireSectionAssociation);
        }

        /// <summary>
        /// Inserts the header as given; name uniqueness is checked separately through
        /// IsQuestionnaireNameUnique and is not called from here.
        /// </summary>
        public void InsertQuestionnaire(QuestionnaireHeader questionnaire)
        {
            if (questionnaire == null)
            {
                throw new ArgumentNullException("questionnaire");
            }

            _questionnaireRepository.Insert(questionnaire);
        }

        public void UpdateQuestionnaire(QuestionnaireHeader questionnaire)
        {
            if (questionnaire == null)
            {
                throw new ArgumentNullException("questionnaire");
            }

            _questionnaireRepository.Update(questionnaire);
        }

        /// <summary>
        /// Uses the repository's GetById rather than a Table query with Include; zero returns null
        /// without a lookup.
        /// </summary>
        public QuestionnaireHeader GetQuestionnaireById(int questionnaireId)
        {
            if (questionnaireId == 0) return null;
            return _questionnaireRepository.GetById(questionnaireId);
        }

        /// <summary>
        /// Returns questionnaire headers of one type, optionally narrowed by active state, by the
        /// ShowDefaultToAppointment flag and by topic/practitioner matching. An undefined enum
        /// value returns an empty list instead of running an unfiltered query.
        /// </summary>
        public List<QuestionnaireHeader> GetQuestionnairesByType(QuestionnaireTypes questionnaireType, bool? isActive = null,
            bool? showDefaultToAppointment = null, int? onlineNutritionistId = null, List<int> topicIds = null)
        {
            if (!Enum.IsDefined(typeof(QuestionnaireTypes), questionnaireType))
            {
                return new List<QuestionnaireHeader>();
            }

            // Specialty/doctor associations are loaded with each header because the topic filter
            // reads them and callers such as AssignSpecialtyDoctorQuestionnaireToConsultation test
            // them in memory.
            var questionnaires = _questionnaireRepository.Table.Include(x => x.QuestionnaireSpecialtyDoctorAssociations).Where(x => x.QuestionnaireType.SystemName.Equals(questionnaireType.ToString()));

            if (topicIds != null)
            {
                // With topicIds supplied, a questionnaire qualifies if any association names one
                // of the topics, names the given practitioner, or names neither. Example: topics
                // [3,5] and practitioner 12 accept rows (3,null), (7,12) and (null,null) but not
                // (7,40). An empty topic list still allows the practitioner and catch-all matches.
                questionnaires = questionnaires.Where(x => 
                        x.QuestionnaireSpecialtyDoctorAssociations.Any(y =>
                        y.SpecialtyID != null && topicIds.Contains((int)y.SpecialtyID)
                        || y.DoctorID == onlineNutritionistId
                        || (y.SpecialtyID == null && y.DoctorID == null)));
            }

            if (isActive.HasValue)
            {
                questionnaires = questionnaires.Where(x => x.IsActive == isActive);
            }

            if (showDefaultToAppointment.HasValue)
            {
                questionnaires = questionnaires.Where(x => x.ShowDefaultToAppointment == showDefaultToAppointment);
            }


            return questionnaires.ToList();
        }

        /// <summary>
        /// Builds the display model for one patient's response: header metadata first, then every
        /// active section with its active questions and all of their answers, each answer marked
        /// selected when a saved detail exists for it. Returns null when the response carries no
        /// questionnaire header.
        /// </summary>
        public Questionnaire BuildQuestionnaire(QuestionnaireResponseHeader questionnaireResponseHeader, bool displayInConsultationRoom = false, bool isRecurrentQuestionnaire = false)
        {
            // The header's QuestionnaireType and the response's ForCustomer are read below without
            // null checks, so both must be reachable from the response passed in.
            var questionnaireHeader = questionnaireResponseHeader.QuestionnaireHeader;

            if (questionnaireHeader != null)
            {
                // NotAnswered is true only for an editable response that is not being shown as
                // recurrent, and IsEditable is forced true for the general patient questionnaire
                // type even after the response is closed. A missing IssueObligation counts as
                // optional. UpdatedOn is converted from UTC to user time and formatted
                // day/month/year with a 24-hour clock in invariant culture. Consultation,
                // practitioner and date fields fall back to zero or null when no consultation is
                // attached, and HasAnyAnswers costs one extra query.
                var questionnaire = new Questionnaire(false)
                {
                    QuestionnaireResponseHeaderId = questionnaireResponseHeader.Id,
                    QuestionnaireHeaderId = questionnaireResponseHeader.QuestionnaireHeaderId,
                    QuestionnaireName = questionnaireHeader.GetLocalized(qh => qh.QuestionnaireName),
                    Description = questionnaireHeader.GetLocalized(qh => qh.Description),
                    IssueObligationTypeId = questionnaireHeader.IssueObligation ?? (int)IssueObligationTypes.Optional,
                    NotAnswered = questionnaireResponseHeader.IsEditable && !isRecurrentQuestionnaire,
                    QuestionnaireTypeName = questionnaireHeader.QuestionnaireType.SystemName,
                    IsEditable = questionnaireResponseHeader.IsEditable || questionnaireHeader.QuestionnaireType.SystemName == QuestionnaireTypes.GeneralPatientQuestionnaire.ToString(),
                    ConsentDescription = questionnaireHeader.GetLocalized(qh => qh.PatientConsent),
                    ConsentAccepted = questionnaireResponseHeader.PatientConsentResponse,
                    UpdatedOn = _dateTimeHelper.ConvertToUserTime(questionnaireResponseHeader.UpdatedOnUtc, DateTimeKind.Utc).ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture),
                    CompletedBy = questionnaireResponseHeader.ForCustomer.FullName,
                    ConsultationId = questionnaireResponseHeader.ConsultationId ?? 0,
                    ConsultationDate = (questionnaireResponseHeader.ConsultationId == null ? (DateTime?)null : CommonHelper.GetAppointmentDateAndHour(questionnaireResponseHeader.Consultation)),
                    DisplayInConsultationRoom = displayInConsultationRoom,
                    TextFieldsMaxLength = _onlinePractitionerSettings.MedicalDocumentInputCharacterLimit,
                    AllowedDoctorCustomerId = questionnaireResponseHeader.Consultation?.OnlineNutritionist?.CustomerId ?? 0,
                    MainSpecialistName = questionnaireResponseHeader.Consultation?.OnlineNutritionist?.FullName,
                    HasAnyAnswers = QuestionnaireHasAnyQuestionnaireResponseDetails(questionnaireResponseHeader.Id)
                };

                // Passing true requests only active sections.
                var sections = GetQuestionnaireSectionsByQuestionnaireId(questionnaireHeader.Id, true);

                if (sections.Any())
                {
                    foreach (var questionnaireSection in sections)
                    {
                        // Hiding the name blanks it on the view object only, so a section set not
                        // to show its name still renders all of its questions.
                        if (!questionnaireSection.DisplaySectionName)
                        {
                            questionnaireSection.SectionName = "";
                        }

                        // Only active questions are loaded, so a deactivated question disappears
                        // from the form even when saved details still point at it.
                        var questions = GetQuestionsBySectionId(questionnaireSection.Id, true);

                        if (questions.Any())
                        {
                            foreach (var q in questions)
                            {
                                // IsRequired comes from this section's link row, so one question
                                // can be required in one section and optional in another.
                                // QuestionType is parsed from the stored SystemName with
                                // Enum.Parse, which throws ArgumentException when the name is not
                                // a QuestionTypes member.
                                var question = new QuestionnaireQuestion()
                                {
                                    Id = q.Id,
                                    TitleText = q.GetLocalized(x => x.TitleText),
                                    QuestionText = q.GetLocalized(x => x.QuestionText),
                                    IsRequired = q.QuestionSectionAssociations.FirstOrDefault(x => x.SectionID == questionnaireSection.Id).Required,
                                    QuestionType = (QuestionTypes)Enum.Parse(typeof(QuestionTypes), q.QuestionType.SystemName),
                                    IsSingleLine = q.IsSingleLine
                                };

                                // Every answer is listed, active or not, ordered by DisplayOrder
                                // and then id.
                                var answers = GetAnswersByQuestionId(q.Id);

                                if (answers.Any())
                                {
                                    foreach (var answer in answers)
                                    {
                                        // One query per answer: a detail matching this response,
                                        // section, question and answer marks the answer selected
                                        // and carries any typed text. Example: 4 questions with 5
                                        // answers each make 20 such lookups.
                                        var responseDetail = GetQuestionnaireResponseDetail(questionnaireResponseHeader.Id, questionnaireSection.Id, q.Id, answer.Id);

                                        var questionAnswer = new QuestionnaireQuestionAnswer()
                                        {
                                            Id = answer.Id,
                                            AnswerText = answer.GetLocalized(a => a.AnswerText),
                                            HasUserInput = answer.HasUserInput,
                                            UserInputLabel = answer.GetLocalized(a => a.UserInputLabel),
                                            IsSelected = responseDetail != null,
                                            UserInput = responseDetail?.UserInput,
                                            UserInputLimit = answer.UserInputLimit
                                        };

                                        question.QuestionAnswers.Add(questionAnswer);
                                    }
                                }

                                questionnaireSection.SectionQuestions.Add(question);
                            }
                        }

                        questionnaire.QuestionnaireSections.Add(questionnaireSection);
                    }
                }

                return questionnaire;
            }

            return null;
        }

        /// <summary>
        /// Builds a blank form from a questionnaire definition alone, walking sections, questions
        /// and answers exactly as the response overload does but without any response lookups:
        /// nothing is selected, NotAnswered and IsEditable are true, and consultation and
        /// completion fields keep their defaults. Returns null for a null header.
        /// </summary>
        public Questionnaire BuildQuestionnaire(QuestionnaireHeader questionnaireHeader)
        {
            if (questionnaireHeader != null)
            {
                var questionnaire = new Questionnaire(false)
                {
                    QuestionnaireHeaderId = questionnaireHeader.Id,
                    QuestionnaireName = questionnaireHeader.GetLocalized(qh => qh.QuestionnaireName),
                    Description = questionnaireHeader.GetLocalized(qh => qh.Description),
                    IssueObligationTypeId = questionnaireHeader.IssueObligation ?? (int)IssueObligationTypes.Optional,
                    ConsentDescription = questionnaireHeader.GetLocalized(qh => qh.PatientConsent),
                    NotAnswered = true,
                    IsEditable = true,
                    TextFieldsMaxLength = _onlinePractitionerSettings.MedicalDocumentInputCharacterLimit,
                    QuestionnaireTypeName = questionnaireHeader.QuestionnaireType.SystemName
                };

                var sections = GetQuestionnaireSectionsByQuestionnaireId(questionnaireHeader.Id, true);

                if (sections.Any())
                {
                    foreach (var questionnaireSection in sections)
                    {
                        if (!questionnaireSection.DisplaySectionName)
                        {
                            questionnaireSection.SectionName = "";
                        }

                        var questions = GetQuestionsBySectionId(questionnaireSection.Id, true);

                        if (questions.Any())
                        {
                            foreach (var q in questions)
                            {
                                // Same per-section required flag and Enum.Parse of the type name
                                // as the response overload, so an unknown type name throws here
                                // too.
                                var question = new QuestionnaireQuestion()
                                {
                                    Id = q.Id,
                                    TitleText = q.GetLocalized(x => x.TitleText),
                                    QuestionText = q.GetLocalized(x => x.QuestionText),
                                    IsRequired = q.QuestionSectionAssociations.FirstOrDefault(x => x.SectionID == questionnaireSection.Id).Required,
                                    QuestionType = (QuestionTypes)Enum.Parse(typeof(QuestionTypes), q.QuestionType.SystemName),
                                    IsSingleLine = q.IsSingleLine
                                };

                                var answers = GetAnswersByQuestionId(q.Id);

                                if (answers.Any())
                                {
                                    foreach (var answer in answers)
                                    {
                                        // IsSelected and UserInput are left at their defaults
                                        // because no response exists yet.
                                        var questionAnswer = new QuestionnaireQuestionAnswer
                                        {
                                            Id = answer.Id,
                                            AnswerText = answer.GetLocalized(a => a.AnswerText),
                                            HasUserInput = answer.HasUserInput,
                                            UserInputLabel = answer.GetLocalized(a => a.UserInputLabel),
                                            UserInputLimit = answer.UserInputLimit,
                                        };

                                        question.QuestionAnswers.Add(questionAnswer);
                                    }
                                }

                                questionnaireSection.SectionQuestions.Add(question);
                            }
                        }

                        questionnaire.QuestionnaireSections.Add(questionnaireSection);
                    }
                }

                return questionnaire;
            }

            return null;
        }

        /// <summary>
        /// Matches SystemName ignoring case and returns null when no type matches; no ordering is
        /// applied if several match.
        /// </summary>
        public QuestionnaireType GetQuestionnaireTypeBySystemName(string systemName)
        {
            return _questionnaireTypeRepository.Table.Where(x => x.SystemName.ToLower().Equals(systemName.ToLower())).FirstOrDefault();
        }

        /// <summary>
        /// Checks a trimmed name either against the base QuestionnaireName column or, when
        /// languageId is given, against that language's localized questionnaireName values,
        /// ignoring case and excluding the record with id questionnaireId so an edited
        /// questionnaire does not clash with itself.
        /// </summary>
        public bool IsQuestionnaireNameUnique(string questionnaireName, int? languageId = null, int? questionnaireId = null)
        {
            questionnaireName = questionnaireName?.Trim();

            if (!languageId.HasValue)
            {
                return !_questionnaireRepository.Table.Any(x => x.QuestionnaireName.ToLower().Equals(questionnaireName.ToLower()) && x.Id != questionnaireId);
            }

            // Takes the first localized value in that language under the QuestionnaireHeader key
            // group whose text equals the name and that belongs to a different entity.
            var localeValue = _localizedPropertyRepository.Table.FirstOrDefault(x =>
                x.LanguageId == languageId
                && x.EntityId != questionnaireId
                && x.LocaleKeyGroup.Equals("QuestionnaireHeader")
                && x.LocaleKey.Equals("questionnaireName")
                && x.LocaleValue.ToLower().Equals(questionnaireName.ToLower()));

            // The name counts as unique when no such localized value exists, or when the entity it
            // points to no longer exists as a questionnaire header. Example: a localized name left
            // behind for deleted questionnaire 9 does not block reusing that name.
            return localeValue == null || !_questionnaireRepository.Table.Any(x => x.Id == localeValue.EntityId);
        }

        /// <summary>
        /// Reports whether any editable response of the given type is attached to one of the
        /// consultations; a null or empty list gives false without a query. Optional filters keep
        /// only questionnaires whose obligation differs from Optional, only one patient by
        /// ForCustomerId, and only consultations starting after the questionnaire's
        /// FinishDuringConsultationDateUTC.
        /// </summary>
        public bool HasUnfinishedQuestionnaire(List<int> consultationIds, QuestionnaireTypes questionnaireType, bool? checkIssueObligation = null,
            int customerId = 0, bool checkConsDate = false)
        {
            if (consultationIds != null && consultationIds.Any())
            {
                var questionnaires = _questionnaireResponseHeaderRepository.Table.Include(x => x.QuestionnaireHeader.QuestionnaireType).Where(x =>
                    x.IsEditable
                    && x.QuestionnaireHeader.QuestionnaireType.SystemName == questionnaireType.ToString()
                    && x.ConsultationId != null && consultationIds.Contains((int)x.ConsultationId));

                if (checkIssueObligation.HasValue && checkIssueObligation.Value)
                {
                    questionnaires = questionnaires.Where(x => x.QuestionnaireHeader.IssueObligation != (int)IssueObligationTypes.Optional);
                }

                if (customerId != 0)
                {
                    questionnaires = questionnaires.Where(x => x.ForCustomerId == customerId);
                }

                if (checkConsDate)
                {
                    // This filter runs in memory: AsEnumerable materializes the rows because the
                    // date helper call cannot be turned into SQL, and AsQueryable only wraps the
                    // in-memory sequence again. The consultation start is treated as local time,
                    // converted to UTC and must be strictly later than the finish date;
                    // consultations without a start date are dropped.
                    questionnaires = questionnaires.AsEnumerable().Where(x => x.Consultation.StartDate != null && _dateTimeHelper.ConvertToUtcTime((DateTime)x.Consultation.StartDate, DateTimeKind.Local) > x.QuestionnaireHeader.FinishDuringConsultationDateUTC).AsQueryable();
                }


                return questionnaires.Any();
            }

            return false;
        }


        /// <summary>
        /// Returns true as soon as one active, required medical-document questionnaire has no
        /// response row for one of the given consultations. With checkConsDate, a missing document
        /// is ignored when the consultation start, converted to UTC, is on or before the
        /// questionnaire's FinishDuringConsultationDateUTC; a consultation without a start date
        /// uses the current UTC time instead.
        /// </summary>
        public bool HasUnfinishedMedicalDocuments(List<int> consultationIds, bool checkConsDate = false)
        {
            if (consultationIds != null && consultationIds.Any())
            {
                var documentsWithOptionalIssueObligation = _questionnaireRepository.Table.Include(x => x.QuestionnaireType).Where(x =>
                x.IssueObligation == (int)IssueObligationTypes.Required
                && x.QuestionnaireType.SystemName == QuestionnaireTypes.MedicalDocument.ToString()
                && x.IsActive);

                // The nested loops run one existence query for each questionnaire and consultation
                // pair, plus a consultation load when dates are checked. Example: 3 required
                // documents and 4 consultations can mean 12 existence checks before false is
                // returned.
                foreach (var document in documentsWithOptionalIssueObligation)
                {
                    foreach (var consultationId in consultationIds)
                    {
                        var hasOptionalDocument = false;

                        if (!_questionnaireResponseHeaderRepository.Table.Any(x =>
                                           x.QuestionnaireHeaderId == document.Id
                                           && x.ConsultationId != null && x.ConsultationId == consultationId))
                        {
                            hasOptionalDocument = true;
                        }

                        if (checkConsDate)
                        {
                            var closedOnUtc = document.FinishDuringConsultationDateUTC;
                            // GetConsultationById must return a consultation for every id passed
                            // in, because its StartDate is read directly.
                            var consultation = _doctorService.GetConsultationById(consultationId);
                            var consDate = consultation.StartDate != null ? _dateTimeHelper.ConvertToUtcTime((DateTime)consultation.StartDate, DateTimeKind.Local) : DateTime.UtcNow;

                            if (consDate <= closedOnUtc)
                            {
                                hasOptionalDocument = false;
                            }
                        }

                        if (hasOptionalDocument)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when the customer has an editable response of this type for exactly this
        /// consultation; the match is on AssignedToId, not on ForCustomerId.
        /// </summary>
        public bool CustomerHasUnfinishedQuestionnaireAssigned(QuestionnaireTypes questionnaireType, int customerId, int consultationId)
        {
            return _questionnaireResponseHeaderRepository.Table.Include(x => x.QuestionnaireHeader.QuestionnaireType).Any(x =>
                x.AssignedToId == customerId
                && x.ConsultationId == consultationId
                && x.IsEditable
                && x.QuestionnaireHeader.QuestionnaireType.SystemName == questionnaireType.ToString());
        }

        /// <summary>
        /// Both must hold: an active medical report questionnaire exists and
        /// ShowMedicalReportInIndividualTab is on. The database query runs even when the setting is
        /// off.
        /// </summary>
        public bool MedicalReportActivated()
        {
            var hasMedicalReport = _questionnaireRepository.Table.Any(q => q.QuestionnaireType.SystemName == QuestionnaireTypes.MedicalReport.ToString() && q.IsActive);
            return hasMedicalReport && _onlinePractitionerSettings.ShowMedicalReportInIndividualTab;
        }

        /// <summary>
        /// Compares QuestionnaireTypeId with the enum's numeric value rather than the SystemName
        /// comparison used elsewhere, so QuestionnaireTypes values must equal the type table ids.
        /// The check spans all patients and consultations.
        /// </summary>
        public bool RequiredAndUnfinishedMedicalReportsExist()
        {
            var hasRequiredMedicalReports = _questionnaireResponseHeaderRepository.Table.Any(q => 
                q.IsEditable
                && q.QuestionnaireHeader.QuestionnaireTypeId == (int)QuestionnaireTypes.MedicalReport
                && q.QuestionnaireHeader.IssueObligation != (int)IssueObligationTypes.Optional);

            return hasRequiredMedicalReports;
        }

        /// <summary>
        /// Lists editable responses of a type for the given consultations as flat rows carrying
        /// consultation date, start hour, obligation and patient names; a null or empty id list
        /// gives an empty list without a query.
        /// </summary>
        public List<Core.Domain.Questionnaire.UnfinishedQuestionnaireResponseHeader> GetUnfinishedQuestionnairesByConsultationIdsAndType(List<int> consultationIds, QuestionnaireTypes questionnaireType, int? daysSinceConsultation = null)
        {
            if (consultationIds != null && consultationIds.Any())
            {
                var unfinishedQuestionnaires = _questionnaireResponseHeaderRepository.Table.Include(x => x.QuestionnaireHeader.QuestionnaireType).Where(x =>
                    x.IsEditable
                    && x.QuestionnaireHeader.QuestionnaireType.SystemName == questionnaireType.ToString()
                    && x.ConsultationId != null && consultationIds.Contains((int)x.ConsultationId));

                // A non-zero daysSinceConsultation keeps every non-optional questionnaire but
                // drops optional ones whose appointment is that many days old or older. Example:
                // with 7, an optional questionnaire for an appointment 6 days ago stays and one 7
                // days ago is dropped. DiffDays counts day boundaries crossed between the
                // appointment date and now.
                if (daysSinceConsultation != null && daysSinceConsultation != 0)
                {
                    int issueObligationTypeOptional = (int)IssueObligationTypes.Optional;
                    var today = DateTime.Now;

                    unfinishedQuestionnaires = unfinishedQuestionnaires.Where(q =>
                    q.QuestionnaireHeader.IssueObligation != issueObligationTypeOptional
                    || (q.QuestionnaireHeader.IssueObligation == issueObligationTypeOptional
                    && DbFunctions.DiffDays(q.Consultation.DoctorAppointment.AppointmentDate, today) < daysSinceConsultation));
                }

                // AsEnumerable ends the SQL part, because the projection calls the doctor service
                // for names. Each row reads Consultation.DoctorAppointment and its first
                // interval's StartHour, so every consultation here needs an appointment with at
                // least one interval.
                return unfinishedQuestionnaires.AsEnumerable().Select(q =>
                new UnfinishedQuestionnaireResponseHeader
                {
                    QuestionnaireResponseHeaderId = q.Id,
                    ConsultationId = (int)q.ConsultationId,
                    ConsultationDate = q.Consultation.DoctorAppointment.AppointmentDate,
                    ConsultationHour = q.Consultation.DoctorAppointment.AppointmentIntervals.FirstOrDefault().StartHour,
                    IssueObligationTypeId = q.QuestionnaireHeader.IssueObligation ?? (int)IssueObligationTypes.Optional,
                    IsForGroupConsultation = q.Consultation.IsGroupConsultation,
                    PatientsNames = _doctorService.GetConsultationPatientsNames(q.Consultation, true)
                }
                ).ToList();
            }

            return new List<UnfinishedQuestionnaireResponseHeader>();
        }

        /// <summary>
        /// Sets IsBlocked on the questionnaire, on every section linked to it and on every question
        /// in those sections, active or not. Section flags are set on headers loaded again by id,
        /// because GetQuestionnaireSectionsByQuestionnaireId returns view objects rather than
        /// entities. The questionnaire id must exist, since the loaded header is dereferenced at
        /// the end.
        /// </summary>
        public void BlockQuestionnaireAndComponents(int questionnaireHeaderId)
        {
            var questionnaire = GetQuestionnaireById(questionnaireHeaderId);

            foreach (var section in GetQuestionnaireSectionsByQuestionnaireId(questionnaireHeaderId))
            {
                foreach (var question in GetQuestionsBySectionId(section.Id))
                {
                    question.IsBlocked = true;
                }

                GetQuestionnaireSectionById(section.Id).IsBlocked = true;
            }

            questionnaire.IsBlocked = true;
        }

        /// <summary>
        /// Gives a customer one editable response for each active general patient questionnaire
        /// they do not yet have, with the customer as both assignee and subject and consent not yet
        /// given. Calling it again adds nothing for questionnaires already assigned.
        /// </summary>
        public void AssignGeneralPatientQuestionnairesToCustomer(int customerId)
        {
            foreach (var generalPatientQuestionnaireHeaderId in GetQuestionnairesByType(QuestionnaireTypes.GeneralPatientQuestionnaire, true).Select(x => x.Id))
            {
                if (!_questionnaireResponseHeaderRepository.Table.Any(x =>
                x.AssignedToId == customerId && x.QuestionnaireHeaderId == generalPatientQuestionnaireHeaderId))
                {
                    var newQuestionnaireResponseHeader = new QuestionnaireResponseHeader
                    {
                        QuestionnaireHeaderId = generalPatientQuestionnaireHeaderId,
                        AssignedToId = customerId,
                        ForCustomerId = customerId,
                        IsEditable = true,
                        CreatedOnUtc = DateTime.UtcNow,
                        UpdatedOnUtc = DateTime.UtcNow,
                        PatientConsentResponse = false
                    };

                    // Inserting through InsertQuestionnaireResponseHeader also blocks the
                    // questionnaire's structure each time.
                    InsertQuestionnaireResponseHeader(newQuestionnaireResponseHeader);
                }
            }
        }

        /// <summary>
        /// The reverse direction: assigns one questionnaire to every active customer who has a
        /// non-blank email and lacks it. Existence is checked per customer with one query each, and
        /// all new rows are then inserted in one batch.
        /// </summary>
        public void AssignGeneralPatientQuestionnaireToCustomers(int questionnaireHeaderId)
        {
            // Customers whose email is null, empty or only whitespace are skipped.
            var customerIds = _customerRepository.Table.Where(x => x.Active && x.Email != null && x.Email.Trim() != "").Select(x => x.Id).ToList();
            var questionnairesForCustomers = new List<QuestionnaireResponseHeader>();

            foreach (var customerId in customerIds)
            {
                if (!_questionnaireResponseHeaderRepository.Table.Any(x =>
                x.AssignedToId == customerId && x.QuestionnaireHeaderId == questionnaireHeaderId))
                {
                    var newQuestionnaireResponseHeader = new QuestionnaireResponseHeader
                    {
                        QuestionnaireHeaderId = questionnaireHeaderId,
                        AssignedToId = customerId,
                        ForCustomerId = customerId,
                        IsEditable = true,
                        CreatedOnUtc = DateTime.UtcNow,
                        UpdatedOnUtc = DateTime.UtcNow,
                        PatientConsentResponse = false
                    };

                    questionnairesForCustomers.Add(newQuestionnaireResponseHeader);
                }
            }

            // An empty batch is passed too; InsertQuestionnaireResponseHeaders then skips blocking
            // and hands the empty list to the repository.
            InsertQuestionnaireResponseHeaders(questionnairesForCustomers);
        }

        /// <summary>
        /// Assigns to a consultation each active specialty-doctor questionnaire flagged
        /// ShowDefaultToAppointment whose associations match the consultation's topic and
        /// practitioner, skipping questionnaires already linked to that consultation.
        /// </summary>
        public void AssignSpecialtyDoctorQuestionnaireToConsultation(Core.Domain.Doctor.Consultation consultation)
        {
            // The topic comes from ChosenDoctorConsultationType's topic mapping; the association
            // test runs in memory on the list GetQuestionnairesByType has already loaded.
            var questionnaireHeaderIds = GetQuestionnairesByType(QuestionnaireTypes.SpecialtyDoctorQuestionnaire, true, true)
                .Where(x => HasSpecialtyDoctorAssociation(x, consultation.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopicId, consultation.OnlineNutritionistId)).ToList().Select(x => x.Id);

            foreach (var questionnaireHeaderId in questionnaireHeaderIds)
            {
                // The duplicate check uses only consultation and questionnaire, so any existing
                // response for this questionnaire on this consultation, for any patient, prevents
                // a new one.
                if (!_questionnaireResponseHeaderRepository.Table.Any(x =>
                x.ConsultationId == consultation.Id && x.QuestionnaireHeaderId == questionnaireHeaderId))
                {
                    var newQuestionnaireResponseHeader = new QuestionnaireResponseHeader
                    {
                        ConsultationId = consultation.Id,
                        QuestionnaireHeaderId = questionnaireHeaderId,
                        AssignedToId = consultation.CustomerId,
                        ForCustomerId = consultation.CustomerId,
                        IsEditable = true,
                        CreatedOnUtc = DateTime.UtcNow,
                        UpdatedOnUtc = DateTime.UtcNow,
                        PatientConsentResponse = false
                    };

                    InsertQuestionnaireResponseHeader(newQuestionnaireResponseHeader);

                    if (consultation.IsGroupConsultation)
                    {
                        foreach (var customerId in consultation.ConsultationParticipants.Select(p => p.CustomerId))
                        {
                            newQuestionnaireResponseHeader.ForCustomerId = customerId;
                            newQuestionnaireResponseHeader.AssignedToId = customerId;
                            InsertQuestionnaireResponseHeader(newQuestionnaireResponseHeader);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An association matches when each of its two columns is either null, acting as a
        /// wildcard, or equal to the given value. Example: for topic 4 and practitioner 9, rows
        /// (4,9), (4,null), (null,9) and (null,null) match, while (4,8) and (5,null) do not.
        /// </summary>
        private bool HasSpecialtyDoctorAssociation(QuestionnaireHeader questionnaireHeader, int specialtyId, int doctorId)
        {
            return questionnaireHeader.QuestionnaireSpecialtyDoctorAssociations.Any(x => (x.SpecialtyID == specialtyId && x.DoctorID == doctorId) || (x.SpecialtyID == specialtyId && x.DoctorID == null) || (x.SpecialtyID == null && x.DoctorID == doctorId) || (x.SpecialtyID == null && x.DoctorID == null));
        }
            
        /// <summary>
        /// Before inserting a response, blocks the referenced questionnaire, its sections and their
        /// questions with the same steps as BlockQuestionnaireAndComponents. The questionnaire id
        /// on the response must exist, because the loaded header is dereferenced.
        /// </summary>
        public void InsertQuestionnaireResponseHeader(QuestionnaireResponseHeader questionnaireResponseHeader)
        {
            if (questionnaireResponseHeader == null)
            {
                throw new ArgumentNullException("questionnaireResponseHeader");
            }

            var questionnaireHeaderId = questionnaireResponseHeader.QuestionnaireHeaderId;
            var questionnaire = GetQuestionnaireById(questionnaireHeaderId);

            foreach (var section in GetQuestionnaireSectionsByQuestionnaireId(questionnaireHeaderId))
            {
                foreach (var question in GetQuestionsBySectionId(section.Id))
                {
                    question.IsBlocked = true;
                }

                GetQuestionnaireSectionById(section.Id).IsBlocked = true;
            }

            questionnaire.IsBlocked = true;

            _questionnaireResponseHeaderRepository.Insert(questionnaireResponseHeader);
        }

        /// <summary>
        /// Blocks only the questionnaire of the first item, so every header in one batch is
        /// expected to reference the same questionnaire, as
        /// AssignGeneralPatientQuestionnaireToCustomers produces.
        /// </summary>
        public void InsertQuestionnaireResponseHeaders(List<QuestionnaireResponseHeader> questionnaireResponseHeaders)
        {
            if (questionnaireResponseHeaders == null)
            {
                throw new ArgumentNullException("questionnaireResponseHeader");
            }

            if (questionnaireResponseHeaders.Any())
            {
                BlockQuestionnaireAndComponents(questionnaireResponseHeaders.First().QuestionnaireHeaderId);
            }
            
            _questionnaireResponseHeaderRepository.Insert(questionnaireResponseHeaders);
        }

        /// <summary>
        /// Passes every response assigned to the customer to the repository's batch delete; no
        /// separate step here removes their response details.
        /// </summary>
        public void DeleteQuestionnaireResponseHeadersByCustomerId(int customerId)
        {
            var questionnaireResponseHeaders = _questionnaireResponseHeaderRepository.Table.Where(x => x.AssignedToId == customerId);
            _questionnaireResponseHeaderRepository.Delete(questionnaireResponseHeaders);
        }

        /// <summary>
        /// Writes the response as given; IsEditable on the header is what the
        /// unfinished-questionnaire queries in this class test.
        /// </summary>
        public void UpdateQuestionnaireResponseHeader(QuestionnaireResponseHeader questionnaireResponseHeader)
        {
            if (questionnaireResponseHeader == null)
            {
                throw new ArgumentNullException("questionnaireResponseHeader");
            }

            _questionnaireResponseHeaderRepository.Update(questionnaireResponseHeader);
        }

        public void UpdateQuestionnaireResponseHeaders(IEnumerable<QuestionnaireResponseHeader> questionnaireResponseHeaders)
        {
            if (questionnaireResponseHeaders == null)
            {
                throw new ArgumentNullException("questionnaireResponseHeaders");
            }

            _questionnaireResponseHeaderRepository.Update(questionnaireResponseHeaders);
        }

        /// <summary>
        /// No zero guard; loads the questionnaire header and consultation with the response and
        /// returns null when the id is absent.
        /// </summary>
        public QuestionnaireResponseHeader GetQuestionnaireResponseHeaderById(int questionnaireResponseHeaderId)
        {
            return _questionnaireResponseHeaderRepository.Table.Include(x => x.QuestionnaireHeader).Include(x => x.Consultation).FirstOrDefault(q => q.Id == questionnaireResponseHeaderId);
        }

        /// <summary>
        /// A response counts as completed when it has at least one saved detail for that
        /// consultation and questionnaire; IsEditable is not consulted.
        /// </summary>
        public bool IsQuestionnaireCompleted(int consultationId, int questionnaireHeaderId)
        {
            return _questionnaireResponseHeaderRepository.Table.Any(x =>
                     x.ConsultationId == consultationId
                     && x.QuestionnaireHeaderId == questionnaireHeaderId
                     && x.QuestionnaireResponseDetails.Any());
        }

        /// <summary>
        /// A null isEditable ignores editability; includeAutomaticallyClosedQuestionnaires false
        /// drops responses with no saved details; a non-null customerId matches the subject through
        /// ForCustomerId.
        /// </summary>
        public List<QuestionnaireResponseHeader> GetQuestionnaireResponseHeadersByConsultationIdAndType(QuestionnaireTypes questionnaireType, int consultationId, bool? isEditable = null, bool includeAutomaticallyClosedQuestionnaires = true, int? customerId = null)
        {
            var questionnaireResponseHeaders = _questionnaireResponseHeaderRepository.Table
                .Include(x => x.QuestionnaireHeader).Include(x => x.Consultation)
                .Where(x => x.ConsultationId == consultationId && x.QuestionnaireHeader.QuestionnaireType.SystemName == questionnaireType.ToString());

            if (isEditable != null)
            {
                questionnaireResponseHeaders = questionnaireResponseHeaders.Where(x => x.IsEditable == isEditable);
            }

            if (!includeAutomaticallyClosedQuestionnaires)
            {
                questionnaireResponseHeaders = questionnaireResponseHeaders.Where(x => x.QuestionnaireResponseDetails.Any());
            }

            if (customerId != null)
            {
                questionnaireResponseHeaders = questionnaireResponseHeaders.Where(x => x.ForCustomerId == customerId);
            }

            return questionnaireResponseHeaders.ToList();
        }

        /// <summary>
        /// Lists active specialty-doctor questionnaires not shown by default, that the
        /// consultation's patient has no response to for this consultation, and whose associations
        /// match topic and practitioner by the same wildcard rule as HasSpecialtyDoctorAssociation,
        /// here evaluated in SQL; sorted by name.
        /// </summary>
        public List<QuestionnaireHeader> GetUnassignedSpecialtyDoctorQuestionnaires(Core.Domain.Doctor.Consultation consultation)
        {
            var specialtyId = consultation.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopicId;
            var doctorId = consultation.OnlineNutritionistId;

            var questionnaires = _questionnaireRepository.Table
                .Where(x => 
                    x.IsActive && !x.ShowDefaultToAppointment
                    && x.QuestionnaireType.SystemName == QuestionnaireTypes.SpecialtyDoctorQuestionnaire.ToString()
                        && !x.QuestionnaireResponseHeaders.Any(y => y.ConsultationId == consultation.Id && y.ForCustomerId == consultation.CustomerId)
                        && x.QuestionnaireSpecialtyDoctorAssociations.Any(y => 
                                        (y.DoctorID == doctorId && y.SpecialtyID == specialtyId) 
                                        || (y.DoctorID == doctorId && y.SpecialtyID == null) 
                                        || (y.DoctorID == null && y.SpecialtyID == specialtyId) 
                                        || (y.DoctorID == null && y.SpecialtyID == null)
                ))
                .OrderBy(x => x.QuestionnaireName)
                .ToList();

            return questionnaires;
        }

        /// <summary>
        /// Same wildcard rule applied to a questionnaire loaded by id; the id must exist because
        /// the result is dereferenced.
        /// </summary>
        public bool IsSpecialtyDoctorQuestionnaireAssignedToDoctorAndSpecialty(int questionnaireHeaderId, int doctorId, int specialtyId)
        {
            return _questionnaireRepository.GetById(questionnaireHeaderId).QuestionnaireSpecialtyDoctorAssociations.Any(x => (x.DoctorID == doctorId && x.SpecialtyID == specialtyId) || (x.DoctorID == doctorId && x.SpecialtyID == null) || (x.DoctorID == null && x.SpecialtyID == specialtyId) || (x.DoctorID == null && x.SpecialtyID == null));
        }

        /// <summary>
        /// True if any specialty-doctor response links this questionnaire to this consultation, for
        /// any patient and in any state.
        /// </summary>
        public bool IsSpecialtyDoctorQuestionnaireAssignedToConsultation(int questionnaireHeaderId, int consultationId)
        {
            return _questionnaireResponseHeaderRepository.Table.Any(x => x.QuestionnaireHeader.QuestionnaireType.SystemName == QuestionnaireTypes.SpecialtyDoctorQuestionnaire.ToString()
                     && x.QuestionnaireHeaderId == questionnaireHeaderId
                     && x.ConsultationId == consultationId);
        }

        /// <summary>
        /// Counts responses of a type for a consultation, comparing QuestionnaireTypeId with the
        /// enum's numeric value. Every response counts by default;
        /// includeAutomaticallyClosedQuestionnaires false counts only those with saved details, and
        /// a customerId of 0 is treated like null.
        /// </summary>
        public int CompletedQuestionnairesCount(QuestionnaireTypes questionnaireType, int consultationId, bool includeAutomaticallyClosedQuestionnaires = true, int? customerId = null)
        {
            var responseHeaders = _questionnaireResponseHeaderRepository.Table.Where(x =>
                     x.ConsultationId == consultationId
                     && x.QuestionnaireHeader.QuestionnaireTypeId == (int)questionnaireType);

            if (!includeAutomaticallyClosedQuestionnaires)
            {
                responseHeaders = responseHeaders.Where(x => x.QuestionnaireResponseDetails.Any());
            }

            if (customerId != null && customerId.Value != 0)
            {
                responseHeaders = responseHeaders.Where(x => x.ForCustomerId == customerId);
            }


            return responseHeaders.Count();
        }

        /// <summary>
        /// Hands the whole list to the repository's batch insert; an empty list is passed through
        /// unchanged.
        /// </summary>
        public void InsertQuestionnaireResponseDetails(List<QuestionnaireResponseDetail> questionnaireResponseDetails)
        {
            if (questionnaireResponseDetails == null)
            {
                throw new ArgumentNullException("questionnaireResponseDetails");
            }

            _questionnaireResponseDetailRepository.Insert(questionnaireResponseDetails);
        }

        /// <summary>
        /// Removes every detail of one response in a single repository call.
        /// </summary>
        public void DeleteQuestionnaireResponseDetailsByQuestionnaireResponseHeaderId(int questionnaireResponseHeaderId)
        {
            var responseDetails = _questionnaireResponseDetailRepository.Table.Where(x => x.QuestionnaireResponseHeaderId == questionnaireResponseHeaderId);
            _questionnaireResponseDetailRepository.Delete(responseDetails);
        }

        /// <summary>
        /// Exact lookup on all four keys; BuildQuestionnaire calls it once for each displayed
        /// answer.
        /// </summary>
        public QuestionnaireResponseDetail GetQuestionnaireResponseDetail(int questionnaireResponseHeaderId, int sectionId, int questionId, int answerId)
        {
            return _questionnaireResponseDetailRepository.Table.FirstOrDefault(x => x.QuestionnaireResponseHeaderId == questionnaireResponseHeaderId && x.SectionId == sectionId && x.QuestionId == questionId && x.AnswerId == answerId);
        }

        public List<QuestionnaireResponseDetail> GetQuestionnaireResponseDetailsForQuestionnaire(int questionnaireResponseHeaderId)
        {
            return _questionnaireResponseDetailRepository.Table.Where(x => x.QuestionnaireResponseHeaderId == questionnaireResponseHeaderId).ToList();
        }

        /// <summary>
        /// Backs the HasAnyAnswers flag in BuildQuestionnaire.
        /// </summary>
        public bool QuestionnaireHasAnyQuestionnaireResponseDetails(int questionnaireResponseHeaderId)
        {
            return _questionnaireResponseDetailRepository.Table.Any(x => x.QuestionnaireResponseHeaderId == questionnaireResponseHeaderId);
        }

        /// <summary>
        /// Returns the active questionnaire headers of a type that have a response on the
        /// consultation; a header answered by several patients appears once per response. A
        /// consultation with no responses of any type returns an empty list after one existence
        /// query.
        /// </summary>
        public List<QuestionnaireHeader> GetQuestionnaireHeadersByConsultationIdAndType(QuestionnaireTypes questionnaireType, int consultationId)
        {
            var questionnaireResponseHeaders = _questionnaireResponseHeaderRepository.Table
                .Include(x => x.QuestionnaireHeader)
                .Where(x => x.ConsultationId == consultationId);

            if (questionnaireResponseHeaders.Any())
            {
                var questionnaireHeaders = questionnaireResponseHeaders.Where(x =>
                x.QuestionnaireHeader.QuestionnaireType.SystemName == questionnaireType.ToString()
                && x.QuestionnaireHeader.IsActive);

                if (questionnaireHeaders == null)
                {
                    return null;
                }

                return questionnaireHeaders.Select(x => x.QuestionnaireHeader).ToList();
            }

            return new List<QuestionnaireHeader>();
        }

        /// <summary>
        /// With showAll true, returns responses to active questionnaires plus any closed response;
        /// with showAll false, only closed (non-editable) ones. Example: an editable response to an
        /// inactive questionnaire is excluded in both cases.
        /// </summary>
        public List<QuestionnaireResponseHeader> GetQuestionnaireResponseHeadersByCustomerIdAndType(QuestionnaireTypes questionnaireType, int customerId, bool showAll = true)
        {
            var questionnaireResponseHeaders = _questionnaireResponseHeaderRepository.Table
                .Include(x => x.QuestionnaireHeader)
                .Where(x => x.AssignedToId == customerId
                && (x.QuestionnaireHeader.IsActive && showAll || !x.IsEditable)
                && x.QuestionnaireHeader.QuestionnaireType.SystemName.Equals(questionnaireType.ToString())).ToList();

            return questionnaireResponseHeaders;
        }

        /// <summary>
        /// Compares the date part of CreatedOnUtc with today's local date, both truncated in SQL,
        /// and returns the first match or null.
        /// </summary>
        public QuestionnaireResponseHeader GetRecurrentQuestionnaireResponseHeaderForToday(int customerId, int questionnaireId)
        {
            return _questionnaireResponseHeaderRepository.Table.FirstOrDefault(x => 
            x.AssignedToId == customerId && x.QuestionnaireHeaderId == questionnaireId && DbFunctions.TruncateTime(x.CreatedOnUtc) == DbFunctions.TruncateTime(DateTime.Now));
        }

        /// <summary>
        /// Turns posted answer rows into detail entities, keeping text rows with non-whitespace
        /// input and choice rows that are checked. Example: a text row containing only spaces and
        /// an unchecked choice produce nothing; a checked choice produces one detail with its input
        /// trimmed. Each kept row loads its response header, section, question and answer, four
        /// lookups per detail. Nothing is saved; the list goes to
        /// InsertQuestionnaireResponseDetails.
        /// </summary>
        public List<QuestionnaireResponseDetail> BuildQuestionnaireAnswers(List<QuestionnaireResponseDetailModel> questionnaireResponseDetails, int questionnaireResponseHeaderId)
        {
            var responseDetails = new List<QuestionnaireResponseDetail>();

            foreach (var responseDetail in questionnaireResponseDetails)
            {
                if ((responseDetail.IsText && !string.IsNullOrWhiteSpace(responseDetail.UserInput)) || (!responseDetail.IsText && responseDetail.IsChecked))
                {
                    var detail = new QuestionnaireResponseDetail()
                    {
                        QuestionnaireResponseHeaderId = questionnaireResponseHeaderId,
                        QuestionnaireResponseHeader = GetQuestionnaireResponseHeaderById(questionnaireResponseHeaderId),
                        SectionId = responseDetail.SectionId,
                        QuestionnaireSectionHeader = GetQuestionnaireSectionById(responseDetail.SectionId),
                        QuestionId = responseDetail.QuestionId,
                        Question = GetQuestionById(responseDetail.QuestionId),
                        AnswerId = responseDetail.AnswerId,
                        QuestionAnswer = GetQuestionAnswerById(responseDetail.AnswerId),
                        UserInput = responseDetail.UserInput?.Trim(),
                        IsText = responseDetail.IsText
                    };

                    responseDetails.Add(detail);
                }
            }

            return responseDetails;
        }

        /// <summary>
        /// Questionnaire id 0 returns null without a query; otherwise all three ids must match
        /// exactly.
        /// </summary>
        public QuestionnaireSpecialtyDoctorAssociation GetQuestionnaireSpecialtyDoctorAssociation(int questionnaireId, int specialtyId, int doctorId)
        {
            if (questionnaireId == 0) return null;

            return _questionnaireSpecialtyDoctorAssociationRepository.Table.FirstOrDefault(x => x.QuestionnaireID == questionnaireId && x.SpecialtyID == specialtyId && x.DoctorID == doctorId);
        }

        /// <summary>
        /// A null or zero id gives an empty list without a query.
        /// </summary>
        public List<QuestionnaireSpecialtyDoctorAssociation> GetQuestionnaireSpecialtyDoctorAssociationsByQuestionnaireId(int? questionnaireId)
        {
            if(questionnaireId==null||questionnaireId==0) return new List<QuestionnaireSpecialtyDoctorAssociation>();

            return _questionnaireSpecialtyDoctorAssociationRepository.Table.Where(x => x.QuestionnaireID == questionnaireId).ToList();
        }

        /// <summary>
        /// Adds the row as given; GetQuestionnaireSpecialtyDoctorAssociation can find an existing
        /// exact match beforehand.
        /// </summary>
        public void InsertQuestionnaireSpecialtyDoctorAssociation(QuestionnaireSpecialtyDoctorAssociation association)
        {
            if (association == null)
            {
                throw new ArgumentNullException("association");
            }

            _questionnaireSpecialtyDoctorAssociationRepository.Insert(association);
        }

        public void DeleteQuestionnaireSpecialtyDoctorAssociation(QuestionnaireSpecialtyDoctorAssociation association)
        {
            if (association == null)
            {
                throw new ArgumentNullException("association");
            }

            _questionnaireSpecialtyDoctorAssociationRepository.Delete(association);
        }

        /// <summary>
        /// Zero is rejected with ArgumentNullException; otherwise associations are deleted one
        /// repository call at a time.
        /// </summary>
        public void DeleteQuestionnaireSpecialtyDoctorAssociationsByQuestionnaireId(int questionnaireId)
        {
            if (questionnaireId == 0)
            {
                throw new ArgumentNullException("questionnaireId");
            }

            var associations = GetQuestionnaireSpecialtyDoctorAssociationsByQuestionnaireId(questionnaireId);

            foreach(var association in associations)
            {
                _questionnaireSpecialtyDoctorAssociationRepository.Delete(association);
            }
        }

        /// <summary>
        /// Starts from responses assigned to the person on consultations paid by the customer, then
        /// applies optional filters: one consultation, a set of consultation statuses where null or
        /// empty means any, only responses with saved details, and, when
        /// includeQuestionnairesForUnopenedConsultations is false, only finished consultations or
        /// upcoming ones dated today or later.
        /// </summary>
        public List<QuestionnaireResponseHeader> GetSpecialtyDoctorQuestionnaireResponseHeadersByAssignedToId(int assignedToId, List<ConsultationStatus> consultationStatuses, bool includeUncompletedQuestionnairesForFinishedConsultations = true, bool? includeQuestionnairesForUnopenedConsultations = null, int? consultationId = null)
        {
            var questionnaireResponseHeaders = _questionnaireResponseHeaderRepository.Table
                .Include(x => x.Consultation).Include(x => x.QuestionnaireHeader)
                .Where(x => x.AssignedToId == assignedToId && x.Consultation.IsPaidByCustomer);

            if (consultationId != null)
            {
                questionnaireResponseHeaders = questionnaireResponseHeaders.Where(x => x.ConsultationId == consultationId);
            }

            if (consultationStatuses != null && consultationStatuses.Any())
            {
                questionnaireResponseHeaders = questionnaireResponseHeaders.Where(x => consultationStatuses.Contains((ConsultationStatus)x.Consultation.ConsultationStatus));
            }

            if (!includeUncompletedQuestionnairesForFinishedConsultations)
            {
                questionnaireResponseHeaders = questionnaireResponseHeaders.Where(x => x.QuestionnaireResponseDetails.Any());
            }

            if (includeQuestionnairesForUnopenedConsultations != null && !(bool)includeQuestionnairesForUnopenedConsultations)
            {
                // Today's midnight is captured once, so an upcoming appointment dated today still
                // passes the greater-or-equal test.
                var today = System.DateTime.Today;
                questionnaireResponseHeaders = questionnaireResponseHeaders.Where(x => x.Consultation.ConsultationStatus == (int)ConsultationStatus.Finished
                || (x.Consultation.ConsultationStatus == (int)ConsultationStatus.Upcoming && x.Consultation.DoctorAppointment.AppointmentDate >= today));
            }

            return questionnaireResponseHeaders.ToList();
        }

        /// <summary>
        /// Returns the patient's valid recurrence assignments, those without InvalidatedOnUtc,
        /// whose questionnaire matches one of the topics, the practitioner or a catch-all
        /// association, sorted by questionnaire name. A row matching only the topic or only the
        /// practitioner is enough even when its other column names something else.
        /// </summary>
        public List<QuestionnaireRecurrenceDoctorAssociation> GetAssignedRecurrentQuestionnaires(int customerId, int doctorId, List<int> topicIds)
        {
            var questionnaires = _questionnaireRecurrenceDoctorAssociationRepository.Table
                .Where(x => !x.InvalidatedOnUtc.HasValue && x.CustomerId == customerId && x.Questionnaire.QuestionnaireSpecialtyDoctorAssociations.Any(y =>
                        (y.SpecialtyID != null && topicIds.Contains((int)y.SpecialtyID))
                        || y.DoctorID == doctorId
                        || (y.SpecialtyID == null && y.DoctorID == null)))
                .OrderBy(x => x.Questionnaire.QuestionnaireName).ToList();

            return questionnaires;
        }

        /// <summary>
        /// Active recurrent questionnaires for which the patient has no recurrence assignment at
        /// all, valid or invalidated, and that match the same topic/practitioner rule as
        /// GetAssignedRecurrentQuestionnaires. A questionnaire with only invalidated assignments
        /// for the patient therefore appears in neither list.
        /// </summary>
        public List<QuestionnaireHeader> GetUnassignedRecurrentQuestionnaires(int customerId, int doctorId, List<int> topicIds)
        {
            var questionnaires = _questionnaireRepository.Table
                .Where(x =>
                    x.IsActive && x.QuestionnaireType.SystemName == QuestionnaireTypes.RecurrentQuestionnaire.ToString()
                        && !x.QuestionnaireRecurrenceDoctorAssociations.Any(y => y.CustomerId == customerId)
                        && x.QuestionnaireSpecialtyDoctorAssociations.Any(y =>
                                        (y.SpecialtyID != null && topicIds.Contains((int)y.SpecialtyID))
                                        || y.DoctorID == doctorId
                                        || (y.SpecialtyID == null && y.DoctorID == null)
                ))
                .OrderBy(x => x.QuestionnaireName)
                .ToList();

            return questionnaires;
        }

        /// <summary>
        /// A customerId of 0 means all patients and onlyEditable keeps open responses; only active
        /// recurrent questionnaires are considered, and details are loaded with each response.
        /// </summary>
        public List<QuestionnaireResponseHeader> GetRecurrentQuestionnairesForCustomer(int customerId = 0, bool onlyEditable = false)
        {
            var questionnaires = _questionnaireResponseHeaderRepository.Table.Include(x => x.QuestionnaireHeader).Include(x => x.QuestionnaireResponseDetails).Where(x => x.QuestionnaireHeader.IsActive && x.QuestionnaireHeader.QuestionnaireType.SystemName.Equals(QuestionnaireTypes.RecurrentQuestionnaire.ToString()));
            
            if (customerId != 0)
            {
                questionnaires = questionnaires.Where(x => x.AssignedToId == customerId);
            }

            if (onlyEditable)
            {
                questionnaires = questionnaires.Where(x => x.IsEditable);
            }

            return questionnaires.ToList();
        }

        /// <summary>
        /// Groups the patient's recurrent responses by questionnaire and returns one summary each:
        /// localized name, assignee, date of the latest response that has details, and the ordered
        /// question list. Grouping runs in SQL; the ToList in the middle switches to memory so
        /// GetLocalized and GetQuestionnaireOrderedQuestions can run. Sorting is by last answered
        /// date, newest first, then by name; questionnaires never answered have a null date and
        /// sort after the rest.
        /// </summary>
        public List<SimpleQuestionnaireModel> GetAnsweredRecurrentQuestionnairesForCustomer(int customerId)
        {
            var questionnaires = _questionnaireResponseHeaderRepository.Table.Include(x => x.QuestionnaireHeader).Include(x => x.QuestionnaireResponseDetails)
            .Where(x => x.AssignedToId == customerId && x.QuestionnaireHeader.IsActive && x.QuestionnaireHeader.QuestionnaireType.SystemName.Equals(QuestionnaireTypes.RecurrentQuestionnaire.ToString()))
            .GroupBy(x => x.QuestionnaireHeaderId).Select(group => new { QuestionnaireHeaderId = group.Key,
                QuestionnaireResponseHeader = group.FirstOrDefault(),
                LastAnsweredQuestionnaireResponseHeader = group.OrderByDescending(x => x.CreatedOnUtc).FirstOrDefault(x => x.QuestionnaireResponseDetails.Any())
            }).ToList().Select(x => new SimpleQuestionnaireModel
            {
                QuestionnaireHeaderId = x.QuestionnaireHeaderId,
                QuestionnaireName = x.QuestionnaireResponseHeader?.QuestionnaireHeader?.GetLocalized(qh => qh.QuestionnaireName),
                CompletedById = x.QuestionnaireResponseHeader?.AssignedToId,
                CompletedByName = x.QuestionnaireResponseHeader?.AssignedTo.FullName,
                LastAnsweredOnUtc = x.LastAnsweredQuestionnaireResponseHeader?.CreatedOnUtc.Date,
                OrderedQuestions = GetQuestionnaireOrderedQuestions(x.QuestionnaireHeaderId)
            });

            return questionnaires.OrderByDescending(x => x.LastAnsweredOnUtc).ThenBy(x => x.QuestionnaireName).ToList();
        }

        /// <summary>
        /// For each of the patient's responses to the questionnaire, returns its creation date and
        /// the details saved for one section and question; responses without such details carry an
        /// empty list. The detail filter runs in memory after the responses are materialized.
        /// </summary>
        public List<RecurrentQuestionnaireAnswers> GetRecurrentQuestionnaireAnswers(int questionnaireHeaderId, int sectionId, int questionId, int customerId)
        {
            var questionnaireResponseHeaders = _questionnaireResponseHeaderRepository.Table.Where(x => x.AssignedToId == customerId && x.QuestionnaireHeaderId == questionnaireHeaderId).ToList();

            return questionnaireResponseHeaders.Select(x => new RecurrentQuestionnaireAnswers
            {
                AnsweredDate = x.CreatedOnUtc.Date,
                Answers = x.QuestionnaireResponseDetails.Where(y => y.SectionId == sectionId && y.QuestionId == questionId).ToList()
            }).ToList();
        }

        /// <summary>
        /// Flattens a questionnaire into section/question rows in display order: sections by link
        /// DisplayOrder then SectionID, and questions inside each by DisplayOrder then QuestionID.
        /// Every linked section and question is included whatever its active state; id 0 gives an
        /// empty list.
        /// </summary>
        public List<OrderedQuestionsListItem> GetQuestionnaireOrderedQuestions(int questionnaireId)
        {
            var sectionsWithQuestions = new List<OrderedQuestionsListItem>();

            if(questionnaireId == 0)
            {
                return sectionsWithQuestions;
            }

            foreach (var section in GetSectionAssociationsByQuestionnaireId(questionnaireId)
                .OrderBy(x => x.DisplayOrder).ThenBy(x => x.SectionID)
                .Select(x => x.QuestionnaireSectionHeader))
            {
                // Double quotes in section names and question texts are escaped with a backslash;
                // example: Pain "level" becomes Pain \"level\".
                sectionsWithQuestions.AddRange(section.QuestionSectionAssociations
                .OrderBy(x => x.DisplayOrder).ThenBy(x => x.QuestionID)
                .Select(x => new OrderedQuestionsListItem
                {
                    SectionId = x.SectionID,
                    SectionName = x.Section.GetLocalized(y => y.SectionName).Replace("\"", "\\\""),
                    QuestionId = x.QuestionID,
                    QuestionText = x.Question.GetLocalized(y => y.QuestionText).Replace("\"", "\\\"")
                }).ToList());
            }

            return sectionsWithQuestions;
        }

        /// <summary>
        /// No zero guard; returns null when no assignment has that id.
        /// </summary>
        public QuestionnaireRecurrenceDoctorAssociation GetQuestionnaireRecurrenceById(int recurrenceId)
        {
            return _questionnaireRecurrenceDoctorAssociationRepository.Table.FirstOrDefault(x => x.Id == recurrenceId);
        }

        /// <summary>
        /// Returns only the valid assignment, the one with InvalidatedOnUtc unset; invalidated rows
        /// for the same pair are ignored.
        /// </summary>
        public QuestionnaireRecurrenceDoctorAssociation GetRecurrentQuestionnaireAssigned(int customerId, int questionnaireId)
        {
            return _questionnaireRecurrenceDoctorAssociationRepository.Table.FirstOrDefault(x => x.CustomerId == customerId && x.QuestionnaireId == questionnaireId && !x.InvalidatedOnUtc.HasValue);
        }

        /// <summary>
        /// Adds the assignment as given; GetRecurrentQuestionnaireAssigned can find an existing
        /// valid one for the same patient and questionnaire.
        /// </summary>
        public void InsertQuestionnaireRecurrenceDoctorAssociation(QuestionnaireRecurrenceDoctorAssociation association)
        {
            if (association == null)
            {
                throw new ArgumentNullException("association");
            }

            _questionnaireRecurrenceDoctorAssociationRepository.Insert(association);
        }

        public void UpdateQuestionnaireRecurrenceDoctorAssociation(QuestionnaireRecurrenceDoctorAssociation association)
        {
            if (association == null)
            {
                throw new ArgumentNullException("association");
            }

            _questionnaireRecurrenceDoctorAssociationRepository.Update(association);
        }

        /// <summary>
        /// With onlyValid true, the default, invalidated assignments are excluded; false returns
        /// every row.
        /// </summary>
        public List<QuestionnaireRecurrenceDoctorAssociation> GetRecurrentQuestionnairesAssociations(bool onlyValid = true)
        {
            var associations = _questionnaireRecurrenceDoctorAssociationRepository.Table;
            if (onlyValid)
            {
                associations = associations.Where(x => !x.InvalidatedOnUtc.HasValue);
            }

            return associations.ToList();
        }

        /// <summary>
        /// True when the first active medical report questionnaire found has, in any linked
        /// section, an active question whose category system name is DIAGNOSTIC in any casing;
        /// false when no such questionnaire exists.
        /// </summary>
        public bool IsPatientsDiagnosesActive()
        {
            var diagnosesQuestionnaire = _questionnaireRepository.Table.FirstOrDefault(x => x.QuestionnaireType.SystemName == QuestionnaireTypes.MedicalReport.ToString() && x.IsActive);

            if (diagnosesQuestionnaire != null)
            {
                foreach (var section in GetQuestionnaireSectionsByQuestionnaireId(diagnosesQuestionnaire.Id))
                {
                    // Questions without a category are skipped by the null-conditional, and the
                    // upper-casing happens in memory on the loaded list.
                    if (GetQuestionsBySectionId(section.Id, true).Any(x => x.QuestionCategory?.SystemName.ToUpper() == "DIAGNOSTIC"))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the first question whose category system name equals DIAGNOSTIC, with case handling
        /// left to the database collation, and returns all of its answers, active or inactive,
        /// unordered; without such a question the list is empty.
        /// </summary>
        public List<QuestionAnswer> GetAvailableDiagnoses()
        {
            var diagnosisQuestion = _questionRepository.Table.FirstOrDefault(x => x.QuestionCategory != null && x.QuestionCategory.SystemName == "DIAGNOSTIC");

            if (diagnosisQuestion == null)
            {
                return new List<QuestionAnswer>();
            }

            return _questionAnswerRepository.Table.Where(x => x.QuestionId == diagnosisQuestion.Id).ToList();
        }

        /// <summary>
        /// Reports patients and diagnoses from the details saved for the DIAGNOSTIC question,
        /// optionally limited to responses created within a date range compared by whole days,
        /// inclusive at both ends, and to chosen answer ids.
        /// </summary>
        public IPagedList<PatientsByDiagnosesReportLine> GetPatientsByDiagnoses(DateTime? startDate, DateTime? endDate, List<int> diagnosesIds, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            var diagnosisQuestion = _questionRepository.Table.FirstOrDefault(x => x.QuestionCategory != null && x.QuestionCategory.SystemName == "DIAGNOSTIC");

            if (diagnosisQuestion != null)
            {
                var reportLinesAnswerDetails = _questionnaireResponseDetailRepository.Table.Where(x => x.QuestionId == diagnosisQuestion.Id);

                if (startDate != null)
                {
                    reportLinesAnswerDetails = reportLinesAnswerDetails.Where(x => DbFunctions.TruncateTime(x.QuestionnaireResponseHeader.CreatedOnUtc) >= DbFunctions.TruncateTime(startDate));
                }

                if (endDate != null)
                {
                    reportLinesAnswerDetails = reportLinesAnswerDetails.Where(x => DbFunctions.TruncateTime(x.QuestionnaireResponseHeader.CreatedOnUtc) <= DbFunctions.TruncateTime(endDate));
                }

                // An empty list or one holding only zeros means all diagnoses; diagnosesIds itself
                // must not be null.
                if (diagnosesIds.Any(x => x != 0))
                {
                    reportLinesAnswerDetails = reportLinesAnswerDetails.Where(x => diagnosesIds.Contains(x.AnswerId));
                }

                // Everything after ToList runs in memory. Each detail becomes a patient/diagnosis
                // pair, inactive diagnoses getting a localized suffix; Distinct then drops
                // repeated pairs, comparing the customer and diagnosis text member by member. Rows
                // are sorted by diagnosis, last name and first name before paging.
                var patients = reportLinesAnswerDetails.ToList().Select(x => new { Customer = x.QuestionnaireResponseHeader.ForCustomer, Diagnosis = x.QuestionAnswer.AnswerText + (!x.QuestionAnswer.IsActive ? " " + _localizationService.GetResource("Admin.Customers.PatientsDiagnoses.InactiveDiagnosis") : "") })
                    .Distinct().Select(x => new PatientsByDiagnosesReportLine
                    {
                        Diagnosis = x.Diagnosis,
                        Email = x.Customer.Email,
                        FirstName = x.Customer.FirstName,
                        LastName = x.Customer.LastName,
                        Phone = x.Customer.GetAttribute<string>(SystemCustomerAttributeNames.Phone),
                        PIN = x.Customer.PIN
                    })
                    .OrderBy(x => x.Diagnosis).ThenBy(x => x.LastName).ThenBy(x => x.FirstName).AsQueryable();

                return new PagedList<PatientsByDiagnosesReportLine>(patients, pageIndex, pageSize);
            }

            // Without a DIAGNOSTIC question an empty page is returned rather than null.
            return new PagedList<PatientsByDiagnosesReportLine>(new List<PatientsByDiagnosesReportLine>(), pageIndex, pageSize);
        }
    }
}
