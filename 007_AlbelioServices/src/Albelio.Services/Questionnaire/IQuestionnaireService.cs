using System;
using System.Collections.Generic;
using Albelio.Core;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Questionnaire;
using Albelio.Services.Customers;

namespace Albelio.Services.Questionnaire
{
    /// <summary>
    /// Interface for questionnaire service
    /// </summary>
    public partial interface IQuestionnaireService
    {
        #region Questions

        #region Generic

        /// <summary>
        /// Gets all questions
        /// </summary>
        /// <param name="searchTerm">Search term</param>
        /// <param name="statusId">Status ID (show only activated/deactivated questions); 0 - all; 1 - activated; 2 - deactivated</param>
        /// <param name="questionType">Question type (show only a specific type); null, if we want to display all types</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Paged list of questions</returns>
        IPagedList<Question> GetAllQuestions(string searchTerm = null,
            int statusId = 0, QuestionTypes? questionType = null, int pageIndex = 0, int pageSize = int.MaxValue);

        /// <summary>
        /// Insert question
        /// </summary>
        /// <param name="question">Question</param>
        void InsertQuestion(Question question);

        /// <summary>
        /// Update question
        /// </summary>
        /// <param name="question">Question</param>
        void UpdateQuestion(Question question);

        /// <summary>
        /// Get question by ID
        /// </summary>
        /// <param name="questionId">Question ID</param>
        /// <returns>Question</returns>
        Question GetQuestionById(int questionId);

        /// <summary>
        /// Get all questions by section
        /// </summary>
        /// <param name="sectionId">Section ID</param>
        /// <param name="isActive">A value indicating whether to question is active; pass null to load all records</param>
        /// <returns>Question</returns>
        List<Question> GetQuestionsBySectionId(int sectionId, bool? isActive = null);

        #endregion

        #region QuestionsAnswers

        /// <summary>
        /// Get question answer by ID
        /// </summary>
        /// <param name="id">Answer ID</param>
        /// <returns>Question answer</returns>
        QuestionAnswer GetQuestionAnswerById(int id);

        /// <summary>
        /// Get all predefined answers by question
        /// </summary>
        /// <param name="questionId">Question ID</param>
        /// <param name="isActive">A value indicating whether to question is active; pass null to load all records</param>
        /// <returns>Question answers</returns>
        List<QuestionAnswer> GetAnswersByQuestionId(int questionId, bool? isActive = null);

        /// <summary>
        /// Insert question answer
        /// </summary>
        /// <param name="answer">Question answer</param>
        void InsertAnswer(QuestionAnswer answer);

        /// <summary>
        /// Update question answer
        /// </summary>
        /// <param name="answer">Question answer</param>
        void UpdateAnswer(QuestionAnswer answer);

        /// <summary>
        /// Delete question answer
        /// </summary>
        /// <param name="answer">Question answer</param>
        void DeleteAnswer(QuestionAnswer answer);

        #endregion

        #region QuestionsSection

        #region Generic

        /// <summary>
        /// Gets all question sections
        /// </summary>
        /// <param name="sectionId">Section ID</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Paged list of question sections</returns>
        IPagedList<QuestionSectionAssociation> GetQuestionSectionAssociationBySectionId(int sectionId,
             int pageIndex = 0, int pageSize = int.MaxValue);

        /// <summary>
        /// Get question section by ID
        /// </summary>
        /// <param name="sectionId">Section ID</param>
        /// <param name="questionId">Question ID</param>
        /// <returns>Question section</returns>
        QuestionSectionAssociation GetQuestionSectionAssociation(int sectionId, int questionId);

        /// <summary>
        /// Get question sections by section ID
        /// </summary>
        /// <param name="sectionId">Section ID</param>
        /// <returns>Question sections</returns>
        List<QuestionSectionAssociation> GetQuestionSectionAssociationsBySectionId(int sectionId);

        /// <summary>
        /// Get question sections by question ID
        /// </summary>
        /// <param name="questionId">Question Id</param>
        /// <returns>List of QuestionSectionAssociation</returns>
        List<QuestionSectionAssociation> GetQuestionSectionAssociationsByQuestionId(int questionId);

        /// <summary>
        /// Insert question section
        /// </summary>
        /// <param name="questionSection">Question section</param>
        void InsertQuestionSectionAssociation(QuestionSectionAssociation questionSection);

        /// <summary>
        /// Update question section
        /// </summary>
        /// <param name="questionSection">Question section</param>
        void UpdateQuestionSectionAssociation(QuestionSectionAssociation questionSection);

        /// <summary>
        /// Delete question section
        /// </summary>
        /// <param name="questionSection">Question section</param>
        void DeleteQuestionSectionAssociation(QuestionSectionAssociation questionSection);

        #endregion

        #region Sections

        /// <summary>
        /// Gets all sections
        /// </summary>
        /// <param name="searchText">Search text</param>
        /// <param name="activeId">Status ID (show only activated/deactivated sections); 0 - all; 1 - activated; 2 - deactivated</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Paged list of sections</returns>
        IPagedList<QuestionnaireSectionHeader> GetAllQuestionnaireSections(string searchText = null,
            int activeId = 0, int pageIndex = 0, int pageSize = int.MaxValue);

        /// <summary>
        /// Insert section
        /// </summary>
        /// <param name="section">Section</param>
        void InsertQuestionnaireSection(QuestionnaireSectionHeader section);

        /// <summary>
        /// Update section
        /// </summary>
        /// <param name="section">Section</param>
        void UpdateQuestionnaireSection(QuestionnaireSectionHeader section);

        /// <summary>
        /// Get section by ID
        /// </summary>
        /// <param name="sectionId">Section ID</param>
        /// <returns>Section</returns>
        QuestionnaireSectionHeader GetQuestionnaireSectionById(int sectionId);

        /// <summary>
        /// Get sections in questionnaire
        /// </summary>
        /// <param name="questionnaireId">Questionnaire ID</param>
        /// <param name="isActive">A value indicating whether to section is active; pass null to load all records</param>
        /// <returns>Questionnaire sections</returns>
        List<QuestionnaireSection> GetQuestionnaireSectionsByQuestionnaireId(int questionnaireId, bool? isActive = null);

        #endregion

        #endregion

        #region Questionnaires

        #region Questionnaire

        /// <summary>
        /// Gets all questionnaires
        /// </summary>
        /// <param name="searchTerm">Search term</param>
        /// <param name="statusId">Status ID (show only activated/deactivated questionnaires); 0 - all; 1 - activated; 2 - deactivated</param>
        /// <param name="questionnaireType">Questionnaire type (show only a specific type); null - all</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Paged list of questionnaires</returns>
        IPagedList<QuestionnaireHeader> GetAllQuestionnaires(string searchTerm = null,
            int statusId = 0, QuestionnaireTypes? questionnaireType = null, int pageIndex = 0, int pageSize = int.MaxValue);

        #endregion

        #region QuestionnairesSection

        #region Generic

        /// <summary>
        /// Gets all section asociation in questionnaire
        /// </summary>
        /// <param name="questionnaireId">Questionnaire ID</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Paged list of sections</returns>
        IPagedList<QuestionnaireSectionAssociation> GetSectionAssociationsByQuestionnaireId(int questionnaireId,
            int pageIndex = 0, int pageSize = int.MaxValue);

        /// <summary>
        /// Get a section asociation in questionnaire
        /// </summary>
        /// <param name="questionnaireId">Questionnaire ID</param>
        /// <param name="sectionId">Section ID</param>
        /// <returns>Questionnaiare section</returns>
        QuestionnaireSectionAssociation GetQuestionnaireSectionAssociation(int questionnaireId, int sectionId);

        /// <summary>
        /// Gets a list of questionnaires containing a section, with determined active status
        /// </summary>
        /// <param name="sectionId">Section ID</param>
        /// <param name="active">A value indicating whether to load active questionnaire sections; null to load all questionnaire sections</param>
        /// <returns>A list of questionnaires</returns>
        List<QuestionnaireHeader> GetQuesionnairesBySectionId(int sectionId, bool? active = null);

        /// <summary>
        /// Insert a new questionnaire section association
        /// </summary>
        /// <param name="questionnaireSectionAssociation">Questionnaire section association</param>
        void InsertQuestionnaireSectionAssociation(QuestionnaireSectionAssociation questionnaireSectionAssociation);

        /// <summary>
        /// Update questionnaire section association
        /// </summary>
        /// <param name="questionnaireSectionAssociation">Questionnaire section association</param>
        void UpdateQuestionnaireSectionAssociation(QuestionnaireSectionAssociation questionnaireSectionAssociation);

        /// <summary>
        /// Delete questionnaire section association
        /// </summary>
        /// <param name="questionnaireSectionAssociation">Questionnaire section association</param>
        void DeleteQuestionnaireSectionAssociation(QuestionnaireSectionAssociation questionnaireSectionAssociation);

        #endregion

        #region Questionnaire

        /// <summary>
        /// Insert a new questionnaire
        /// </summary>
        /// <param name="questionnaire">Questionnaire</param>
        void InsertQuestionnaire(QuestionnaireHeader questionnaire);

        /// <summary>
        /// Updates questionnaire
        /// </summary>
        /// <param name="questionnaire">Questionnaire</param>
        void UpdateQuestionnaire(QuestionnaireHeader questionnaire);

        /// <summary>
        /// Gets a questionnaire header
        /// </summary>
        /// <param name="questionnaireId">The questionnarire header identifier</param>
        /// <returns>A questionnaire header</returns>
        QuestionnaireHeader GetQuestionnaireById(int questionnaireId);

        /// <summary>
        /// Gets questionnaire by questionnaire type
        /// </summary>
        /// <param name="questionnaireType">Type of the questionnaire</param>
        /// <param name="isActive">A value indicating whether to questionnaire is active; pass null to load all records</param>
        /// <param name="topicIds">If specified, restricts results to questionnaires that are associated with these topics</param>
        /// <param name="showDefaultToAppointment">Restricts results to these that have this value for ShowDefaultToAppointment</param>
        /// <param name="onlineNutritionistId">If specified, restricts results to questionnaires that are associated with this online nutritionist</param>
        /// <returns>A questionnaire</returns>
        List<QuestionnaireHeader> GetQuestionnairesByType(QuestionnaireTypes questionnaireType, bool? isActive = null, bool? showDefaultToAppointment = null, int? onlineNutritionistId = null, List<int> topicIds = null);

        /// <summary>
        /// Gets a value indicating whether customer has any unfinished questionnaires
        /// </summary>
        /// <param name="consultationIds">Consultation identifiers</param>
        /// <param name="questionnaireType">Questionnaire type</param>
        /// <param name="checkIssueObligation">Indicates whether MandatoryForIssuingRecommendations must be checked or not (to be ignored if not provided)</param>
        /// <param name="customerId">Restricts results to these that belong to this customer</param>
        /// <param name="checkConsDate">A value indicating whether to check if consultation date has passed</param>
        /// <returns>A value indicating whether customer has any unfinished questionnaires</returns>
        bool HasUnfinishedQuestionnaire(List<int> consultationIds, QuestionnaireTypes questionnaireType, bool? checkIssueObligation = null, int customerId = 0, bool checkConsDate = false);

        /// <summary>
        /// Get custom questionnaires for consultationId list and to check if any are not submitted
        /// </summary>
        /// <param name="consultationIds">Consultation identifiers</param>
        /// <param name="checkConsDate">A value indicating whether to check if consultation date has passed</param>
        /// <returns>A value indicating the existence of any not submitted questionnairies</returns>
        bool HasUnfinishedMedicalDocuments(List<int> consultationIds, bool checkConsDate = false);

        /// <summary>
        /// Gets a value indicating whether customer has unfinished questionnaire of specific type assigned
        /// </summary>
        /// <param name="questionnaireType">Questionnaire type</param>
        /// <param name="customerId">Customer identifier</param>
        /// <param name="consultationId">Consultation identifier</param>
        /// <returns>A value indicating whether customer has unfinished questionnaire of specified type assigned</returns>
        bool CustomerHasUnfinishedQuestionnaireAssigned(QuestionnaireTypes questionnaireType, int customerId, int consultationId);

        /// <summary>
        /// Takes no arguments, so the result cannot depend on a customer, consultation or
        /// questionnaire passed in by the caller. Whatever it answers comes from state or settings
        /// the implementation reaches on its own.
        /// </summary>
        bool MedicalReportActivated();

        /// <summary>
        /// Takes no scope, unlike HasUnfinishedMedicalDocuments and HasUnfinishedQuestionnaire,
        /// which take consultation ids. A caller cannot narrow this check to one customer or
        /// consultation through this signature.
        /// </summary>
        bool RequiredAndUnfinishedMedicalReportsExist();

        /// <summary>
        /// Gets unfinished, but required questionnaire by consultation and type
        /// </summary>
        /// <param name="consultationIds">Consultation IDs</param>
        /// <param name="questionnaireType">Questionnaire type</param>
        /// <param name="daysSinceConsultation">Number of days since consultation date to take into account</param>
        /// <returns>Required unfilled questionnaire</returns>
        List<UnfinishedQuestionnaireResponseHeader> GetUnfinishedQuestionnairesByConsultationIdsAndType(List<int> consultationIds, QuestionnaireTypes questionnaireType, int? daysSinceConsultation = null);

        /// <summary>
        /// Assign specialty doctor questionnaires to consultation
        /// </summary>
        /// <param name="consultation">The consultation</param>
        void AssignSpecialtyDoctorQuestionnaireToConsultation(Consultation consultation);

        /// <summary>
        /// Assigns general patient questionnaires to customer
        /// </summary>
        /// <param name="customerId">Customer identifier</param>
        void AssignGeneralPatientQuestionnairesToCustomer(int customerId);

        /// <summary>
        /// Assigns general patient questionnaire to customers
        /// </summary>
        /// <param name="questionnaireResponseHeaderId">Questionnaire response header identifier</param>
        void AssignGeneralPatientQuestionnaireToCustomers(int questionnaireResponseHeaderId);

        /// <summary>
        /// Blocks questionnaire and it's components
        /// </summary>
        /// <param name="questionnaireHeaderId">Questionnaire header identifier</param>
        void BlockQuestionnaireAndComponents(int questionnaireHeaderId);

        
        /// <summary>
        /// Method, which builds questionnaire from given header
        /// </summary>
        /// <param name="questionnaireResponseHeader">Header from which to build a questionnaire</param>
        /// <param name="displayInConsultationRoom">A value indicating whether to display in consultation room</param>
        /// <param name="isRecurrentQuestionnaire">A value indicating whether the questionnaire is part of the consultation or not</param>
        /// <returns>Built questionnaire</returns>
        Questionnaire BuildQuestionnaire(QuestionnaireResponseHeader questionnaireResponseHeader, bool displayInConsultationRoom = false, bool isRecurrentQuestionnaire = false);

        /// <summary>
        /// Method, which builds questionnaire from given header
        /// </summary>
        /// <param name="questionnaireHeader">Header from which to build a questionnaire</param>
        /// <returns>Built questionnaire</returns>
        Questionnaire BuildQuestionnaire(QuestionnaireHeader questionnaireHeader);

        /// <summary>
        /// Get questionnaire type by system name
        /// </summary>
        /// <param name="systemName">System name</param>
        /// <returns>Questionnaire type</returns>
        QuestionnaireType GetQuestionnaireTypeBySystemName(string systemName);

        /// <summary>
        /// Checks if questionnaire with the given name exists in the given language
        /// </summary>
        /// <param name="questionnaireName">Questionnaire nane to check</param>
        /// <param name="languageId">Language ID</param>
        /// <param name="questionnaireId">Optional. Questionnaire ID to exclude from the check</param>
        /// <returns>True, if questionnaire with the given name exists in the given language. Else, false</returns>
        bool IsQuestionnaireNameUnique(string questionnaireName, int? languageId = null, int? questionnaireId = null);
        #endregion

        #region QuestionnairesResponse

        #region Generic

        /// <summary>
        /// Insert new questionnaire header object in DB
        /// </summary>
        /// <param name="questionnaireResponseHeader">Object that will be inserted</param>
        void InsertQuestionnaireResponseHeader(QuestionnaireResponseHeader questionnaireResponseHeader);

        /// <summary>
        /// Insert new questionnaire header objects in DB
        /// </summary>
        /// <param name="questionnaireResponseHeaders">Objects that are going to be inserted</param>
        void InsertQuestionnaireResponseHeaders(List<QuestionnaireResponseHeader> questionnaireResponseHeaders);

        /// <summary>
        /// Removes all questionnaire responses of a customer
        /// </summary>
        /// <param name="customerId">Customer identifier</param>
        void DeleteQuestionnaireResponseHeadersByCustomerId(int customerId);

        /// <summary>
        /// Get questionnaire headers for a selected consultation and questionnaire type
        /// </summary>
        /// <param name="questionnaireType">Questionnaire type</param>
        /// <param name="consultationId">Consultation ID</param>
        /// <returns>Questionnaire headers</returns>
        List<QuestionnaireHeader> GetQuestionnaireHeadersByConsultationIdAndType(QuestionnaireTypes questionnaireType, int consultationId);

        /// <summary>
        /// Gets a questionnaire headers by customer identifier and questionnaire type
        /// </summary>
        /// <param name="questionnaireType">The questionnaire type</param>
        /// <param name="customerId">The customer identifier</param>
        /// <param name="showAll">A value indicating whether to return all questionnaires (assigned and non-assigned)</param>
        /// <returns>A list of questionnaire response headers</returns>
        List<QuestionnaireResponseHeader> GetQuestionnaireResponseHeadersByCustomerIdAndType(QuestionnaireTypes questionnaireType, int customerId, bool showAll = true);

        /// <summary>
        /// Gets the recurrent questionnaire for today
        /// </summary>
        /// <param name="customerId">The customer identifier</param>
        /// <param name="questionnaireId">The questinnaire identifier</param>
        /// <returns>The questionnaire response header</returns>
        QuestionnaireResponseHeader GetRecurrentQuestionnaireResponseHeaderForToday(int customerId, int questionnaireId);

        /// <summary>
        /// Get questionnaire response headers for a selected consultation and questionnaire type
        /// </summary>
        /// <param name="questionnaireType">Questionnaire type</param>
        /// <param name="consultationId">Consultation identifier</param>
        /// <param name="isEditable">A value indicating whether to get editable questionnaire responses only; null (all)</param>
        /// <param name="includeAutomaticallyClosedQuestionnaires">Indicates whether questionnaires that were closed automatically have to be fetched</param>
        /// <param name="customerId">Customer identifier</param>
        /// <returns>Questionnaire response header</returns>
        List<QuestionnaireResponseHeader> GetQuestionnaireResponseHeadersByConsultationIdAndType(QuestionnaireTypes questionnaireType, int consultationId,
            bool? isEditable = null, bool includeAutomaticallyClosedQuestionnaires = true, int? customerId = null);

        /// <summary>
        /// Gets unassigned specialty doctor questionnaires
        /// </summary>
        /// <param name="consultation">The consultation</param>
        /// <returns>Questionnaires</returns>
        List<QuestionnaireHeader> GetUnassignedSpecialtyDoctorQuestionnaires(Consultation consultation);

        /// <summary>
        /// Checks if specialty doctor questionnaire is assigned to doctor and speciality
        /// </summary>
        /// <param name="questionnaireHeaderId">Questionnaire header ID</param>
        /// <param name="doctorId">Doctor ID</param>
        /// <param name="specialtyId">Speciality ID</param>
        /// <returns>True or false</returns>
        bool IsSpecialtyDoctorQuestionnaireAssignedToDoctorAndSpecialty(int questionnaireHeaderId, int doctorId, int specialtyId);

        /// <summary>
        /// Checks if specialty doctor questionnaire is assigned to consultation
        /// </summary>
        /// <param name="questionnaireHeaderId">Questionnaire header ID</param>
        /// <param name="consultationId">Consultation ID</param>
        /// <returns>True or false</returns>
        bool IsSpecialtyDoctorQuestionnaireAssignedToConsultation(int questionnaireHeaderId, int consultationId);

        /// <summary>
        /// Gets a number of finished questionnaires that belong to a specific consultation for a customer
        /// </summary>
        /// <param name="questionnaireType">Questionnaire type</param>
        /// <param name="consultationId">The identifier of consultation to return questionnaires for</param>
        /// <param name="includeAutomaticallyClosedQuestionnaires">Indicates whether questionnaires that were closed automatically have to be fetched</param>
        /// <param name="customerId">Customer identifier</param>
        /// <returns>The finished questionnaires count</returns>
        int CompletedQuestionnairesCount(QuestionnaireTypes questionnaireType, int consultationId, bool includeAutomaticallyClosedQuestionnaires = true, int? customerId = null);

        /// <summary>
        /// Updates questionnaire
        /// </summary>
        /// <param name="questionnaireResponseHeader">Questionnaire header that will be updated</param>
        void UpdateQuestionnaireResponseHeader(QuestionnaireResponseHeader questionnaireResponseHeader);

        /// <summary>
        /// Updates questionnaires
        /// </summary>
        /// <param name="questionnaireResponseHeaders">Questionnaire headers that will be updated</param>
        void UpdateQuestionnaireResponseHeaders(IEnumerable<QuestionnaireResponseHeader> questionnaireResponseHeaders);

        /// <summary>
        /// Gets questionnaire response header by identifier
        /// </summary>
        /// <param name="questionnaireResponseHeaderId">The questionnaire response header identifier</param>
        /// <returns>The questionnarire response header</returns>
        QuestionnaireResponseHeader GetQuestionnaireResponseHeaderById(int questionnaireResponseHeaderId);

        /// <summary>
        /// Checks if a questionnaire is completed
        /// </summary>
        /// <param name="consultationId">The consultation identifier</param>
        /// <param name="questionnaireHeaderId">The questionnaire header identifier</param>
        /// <returns>True or false</returns>
        bool IsQuestionnaireCompleted(int consultationId, int questionnaireHeaderId);

        #endregion

        #region QuestionnaireResponseDetails

        /// <summary>
        /// Insert new questionnaire detail in DB
        /// </summary>
        /// <param name="questionnaireResponseDetails">Questionnaire to be inserted</param>
        void InsertQuestionnaireResponseDetails(List<QuestionnaireResponseDetail> questionnaireResponseDetails);

        /// <summary>
        /// Removes all questionnaire details for a header
        /// </summary>
        /// <param name="questionnaireResponseHeaderId">Questionnaire response header identifier</param>
        void DeleteQuestionnaireResponseDetailsByQuestionnaireResponseHeaderId(int questionnaireResponseHeaderId);

        /// <summary>
        /// Gets a questionnaire detail
        /// </summary>
        /// <param name="questionnaireResponseHeaderId">Questionnaire response header identifier</param>
        /// <param name="sectionId">Section identifier</param>
        /// <param name="questionId">Question identifier</param>
        /// <param name="answerId">Answer identifier</param>
        /// <returns>The questionnaire response detail</returns>
        QuestionnaireResponseDetail GetQuestionnaireResponseDetail(int questionnaireResponseHeaderId, int sectionId, int questionId, int answerId);

        /// <summary>
        /// Get questionnaire response detail objects for a single questionnaire given its header ID
        /// </summary>
        /// <param name="questionnaireResponseHeaderId">Questionnaire response header ID</param>
        /// <returns>List of questionnaire response detail</returns>
        List<QuestionnaireResponseDetail> GetQuestionnaireResponseDetailsForQuestionnaire(int questionnaireResponseHeaderId);
        
        /// <summary>
        /// Gets a value that indicates whether a QuestionnaireResponseHeader has any QuestionnaireResponseDetails
        /// </summary>
        /// <param name="questionnaireResponseHeaderId">Questionnaire Response Header id</param>
        /// <returns>A boolean value indicating whether the questionnaire has any details associated with it</returns>
        bool QuestionnaireHasAnyQuestionnaireResponseDetails(int questionnaireResponseHeaderId);

        /// <summary>
        /// Method, which takes list of questionnaire response details and questionnaire response header and creates QuestionnaireAnswers which is list of questionnaire response detail objects for insert
        /// </summary>
        /// <param name="questionnaireResponseDetails">Response details from questionnaire</param>
        /// <param name="questionnaireResponseHeaderId">The id of questionnaire header for which new answer will be constructed</param>
        /// <returns>List of QuestionnaireResponseDetail objects</returns>
        List<QuestionnaireResponseDetail> BuildQuestionnaireAnswers(List<QuestionnaireResponseDetailModel> questionnaireResponseDetails, int questionnaireResponseHeaderId);

        #endregion

        #region Allowed Doctors And Specialties For Questionnaire

        /// <summary>
        /// Gets the questionnaire specialty doctor association for a questionnaire, specialty and doctor
        /// </summary>
        /// <param name="questionnaireId">The questionnaire identifier</param>
        /// <param name="specialtyId">The specialty identifier</param>
        /// <param name="doctorId">The doctor identifier</param>
        /// <returns>The questionnaire specialty doctor association</returns>
        QuestionnaireSpecialtyDoctorAssociation GetQuestionnaireSpecialtyDoctorAssociation(int questionnaireId, int specialtyId, int doctorId);

        /// <summary>
        /// Gets the questionnaire specialty doctor associations by questionnaire identifier
        /// </summary>
        /// <param name="questionnaireId">The questionnaire identifier</param>
        /// <returns>The questionnaire specialty doctor associations</returns>
        List<QuestionnaireSpecialtyDoctorAssociation> GetQuestionnaireSpecialtyDoctorAssociationsByQuestionnaireId(int? questionnaireId);

        /// <summary>
        /// Inserts new questionnaire specialty doctor association
        /// </summary>
        /// <param name="association">The association</param>
        void InsertQuestionnaireSpecialtyDoctorAssociation(QuestionnaireSpecialtyDoctorAssociation association);

        /// <summary>
        /// Deletes a questionnaire specialty doctor association
        /// </summary>
        /// <param name="association">The association</param>
        void DeleteQuestionnaireSpecialtyDoctorAssociation(QuestionnaireSpecialtyDoctorAssociation association);

        /// <summary>
        /// Deletes a questionnaire specialty doctor association by questionnaire id
        /// </summary>
        /// <param name="questionnaireId">The questionnaire id</param>
        void DeleteQuestionnaireSpecialtyDoctorAssociationsByQuestionnaireId(int questionnaireId);

        #endregion

        #region Doctor Questionnaires

        /// <summary>
        /// Gets a list of specialty doctor questionnaire response headers by assignedToId (not doctorId)
        /// </summary>
        /// <param name="assignedToId">Assigned to nId</param>
        /// <param name="consultationStatuses">Consultation statuses</param>
        /// <param name="includeUncompletedQuestionnairesForFinishedConsultations">A value indicating whether to include uncompleted questionnaires for finished consultations</param>
        /// <param name="includeQuestionnairesForUnopenedConsultations">A value indicating whether to include questionnaires for unopened consultations</param>
        /// <param name="consultationId">If provided, restricts results to a consultation with this id</param>
        /// <returns>List of specialty doctor questionnaire response headers</returns>
        List<QuestionnaireResponseHeader> GetSpecialtyDoctorQuestionnaireResponseHeadersByAssignedToId(int assignedToId,
           List<ConsultationStatus> consultationStatuses, bool includeUncompletedQuestionnairesForFinishedConsultations = true,
           bool? includeQuestionnairesForUnopenedConsultations = null, int? consultationId = null);

        #endregion

        #region Recurrent Questionnaires

        /// <summary>
        /// Gets assigned recurrent questionnaires for doctor by customer
        /// </summary>
        /// <param name="customerId">Customer Id</param>
        /// <param name="doctorId">Doctor Id</param>
        /// <param name="topicIds">List of topic ids. If null or empty some default values will be used</param>
        /// <returns>List of QuestionnaireRecurrenceDoctorAssociation</returns>
        List<QuestionnaireRecurrenceDoctorAssociation> GetAssignedRecurrentQuestionnaires(int customerId, int doctorId, List<int> topicIds);

        /// <summary>
        /// Gets unassigned recurrent questionnaires for a doctor by customer
        /// </summary>
        /// <param name="customerId">Customer id</param>
        /// <param name="doctorId">Doctor id</param>
        /// <param name="topicIds">List of topic ids</param>
        /// <returns>List of questionnaire headers</returns>
        List<QuestionnaireHeader> GetUnassignedRecurrentQuestionnaires(int customerId, int doctorId, List<int> topicIds);

        /// <summary>
        /// Gets all recurrent questionnaires for given customer
        /// </summary>
        /// <param name="customerId">Customer ID</param>
        /// <param name="onlyEditable">Onyl editable waiting questionnnaires</param>
        /// <returns>List of questionnaire response headers</returns>
        List<QuestionnaireResponseHeader> GetRecurrentQuestionnairesForCustomer(int customerId = 0, bool onlyEditable = false);

        /// <summary>
        /// Get answered recurrent questionnaires for given customer
        /// </summary>
        /// <param name="customerId">The customer for which to fetch the questionnaires</param>
        /// <returns>The answered questionnaires</returns>
        List<SimpleQuestionnaireModel> GetAnsweredRecurrentQuestionnairesForCustomer(int customerId);

        /// <summary>
        /// Gets recurrent questionnaire answers for customer
        /// </summary>
        /// <param name="questionnaireHeaderId">Questionnaire header ID</param>
        /// <param name="sectionId">Section ID</param>
        /// <param name="questionId">Question ID</param>
        /// <param name="customerId">Customer ID</param>
        /// <returns>The answered questionnaires</returns>
        List<RecurrentQuestionnaireAnswers> GetRecurrentQuestionnaireAnswers(int questionnaireHeaderId, int sectionId, int questionId, int customerId);

        /// <summary>
        /// Gets ordered questions
        /// </summary>
        /// <param name="questionnaireId">Questionnaire id</param>
        /// <returns>List of ordered questions</returns>
        List<OrderedQuestionsListItem> GetQuestionnaireOrderedQuestions(int questionnaireId);

        /// <summary>
        /// Gets recurrent questionnaire by recurrence ID
        /// </summary>
        /// <param name="recurrenceId">Recurrence ID</param>
        /// <returns>The given recurrent questionnaire</returns>
        QuestionnaireRecurrenceDoctorAssociation GetQuestionnaireRecurrenceById(int recurrenceId);

        /// <summary>
        /// Gets recurrent questionnaire for customer
        /// </summary>
        /// <param name="customerId">Customer id</param>
        /// <param name="questionnaireId">Questionnaire id</param>
        /// <returns>The recurrent customer questionnaire</returns>
        QuestionnaireRecurrenceDoctorAssociation GetRecurrentQuestionnaireAssigned(int customerId, int questionnaireId);

        /// <summary>
        /// Inserts questionnaire recurrence doctor association
        /// </summary>
        /// <param name="association">Association</param>
        void InsertQuestionnaireRecurrenceDoctorAssociation(QuestionnaireRecurrenceDoctorAssociation association);

        /// <summary>
        /// Updates questionnaire recurrence doctor association
        /// </summary>
        /// <param name="association">Association</param>
        void UpdateQuestionnaireRecurrenceDoctorAssociation(QuestionnaireRecurrenceDoctorAssociation association);

        /// <summary>
        /// Get recurrent questionnaire associations (not questionnaire responses!)
        /// </summary>
        /// <param name="onlyValid">A value indicating whether to return only valid associations</param>
        /// <returns>List of QuestionnaireRecurrenceDoctorAssociation</returns>
        List<QuestionnaireRecurrenceDoctorAssociation> GetRecurrentQuestionnairesAssociations(bool onlyValid = true);

        #endregion
        #endregion
        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Gets a value indicating whether patient's diagnoses functionality is active
        /// </summary>
        /// <returns>True if the functionality is active, otherwise false</returns>
        bool IsPatientsDiagnosesActive();
        /// <summary>
        /// Gets all diangoses that are available for answering within a single question question
        /// </summary>
        /// <returns>A list containing all available diangoses</returns>
        List<QuestionAnswer> GetAvailableDiagnoses();

        /// <summary>
        /// Gets patients who answered the Diagnoses question
        /// </summary>
        /// <param name="startDate">Date, at which search will begin</param>
        /// <param name="endDate">Date, at which search will end</param>
        /// <param name="diagnosesIds">If provided restricts results to patients that answered these diagnoses (any of the selected diagnoses)</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Patients, who answered the Diagnoses question</returns>
        IPagedList<PatientsByDiagnosesReportLine> GetPatientsByDiagnoses(DateTime? startDate, DateTime? endDate, List<int> diagnosesIds, int pageIndex = 0, int pageSize = int.MaxValue);
    }
}
