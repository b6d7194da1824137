using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Doctors;
using Albelio.Core.Domain.Messages;
using Albelio.Core.Domain.OnlineNutritionists;

namespace Albelio.Services.OnlineNutritionists
{
    public partial interface IOnlineNutritionistService
    {
        #region OnlineNutritionistTopic

        /// <summary>
        /// Inserts a nutritionist subscription topic
        /// </summary>
        /// <param name="topic">Nutritionist Subscription topic</param>
        void InsertOnlineNutritionistTopic(OnlineNutritionistTopic topic);

        /// <summary>
        /// Updates a nutritionist subscription topic
        /// </summary>
        /// <param name="topic">Nutritionist Subscription topic</param>
        void UpdateOnlineNutritionistTopic(OnlineNutritionistTopic topic);

        /// <summary>
        /// Deletes a nutritionist subscription topic
        /// </summary>
        /// <param name="topic">Nutritionist Subscription topic</param>
        void DeleteOnlineNutritionistTopic(OnlineNutritionistTopic topic);

        /// <summary>
        /// Gets a nutritionist subscription topic
        /// </summary>
        /// <param name="topicId">Nutritionist Subscription topic identifier</param>
        /// <returns>Nutritionist Subscription topic</returns>
        OnlineNutritionistTopic GetOnlineNutritionistTopicById(int topicId);

        /// <summary>
        /// Gets a nutritionist subscription topic
        /// </summary>
        /// <param name="externalId">Treatment topic ExternalId</param>
        /// <returns>Nutritionist Subscription topic</returns>
        OnlineNutritionistTopic GetOnlineNutritionistTopicByExternalId(int externalId);

        /// <summary>
        /// Gets a nutritionist subscription topic
        /// </summary>
        /// <param name="topicName">Nutritionist Subscription topic</param>
        /// <returns>Nutritionist Subscription topic</returns>
        OnlineNutritionistTopic GetOnlineNutritionistTopicByName(string topicName);

        /// <summary>
        /// Gets all nutritionist subscription categories
        /// </summary>
        /// <param name="deleted">A value indicating whether to load deleted topics</param>
        /// <param name="onlyAssignedTopics">A value indicating whether to load only topics assigned to specialists</param>
        /// <returns>Nutritionist Subscription categories</returns>
        IList<OnlineNutritionistTopic> GetOnlineNutritionistTopics(bool? deleted = null, bool onlyAssignedTopics = false);

        /// <summary>
        /// Gets all nutritionist Subscription categories names
        /// </summary>
        /// <returns>Nutritionist Subscription categories name</returns>
        IList<string> GetOnlineNutritionistTopicNames(string name = null);

        /// <summary>
        /// Gets all nutritionist subscription topics
        /// </summary>
        /// <param name="createdFromUtc">Created date from (UTC); null to load all customers</param>
        /// <param name="createdToUtc">Created date to (UTC); null to load all customers</param>
        /// <param name="name">Name; null to load all</param>
        /// <param name="details">Details; null to load all </param>
        /// <param name="deleted">Item deleted</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Nutritionist- Subscription Topic</returns>
        IPagedList<OnlineNutritionistTopic> GetAllOnlineNutritionistTopics(DateTime? createdFromUtc = null, DateTime? createdToUtc = null,
            string name = null, string details = null, int deleted = 0, int pageIndex = 0, int pageSize = int.MaxValue);

        /// <summary>
        /// Gets the list of specialties sorted by number of treatment courses
        /// In the case of consultations it also calculates the number completed free consultations
        /// </summary>
        /// <param name="startFrom">New reporting from this date</param>
        List<TopSpecialtiesLine> GetTopNutritionistTopics(TopBy topBy, int topCount, DateTime startFrom);

        OnlineNutritionistTopic GetNextOnlineNutritionistTopicById(int topicId, int displayOrder);

        OnlineNutritionistTopic GetPreviousOnlineNutritionistTopicById(int topicId, int displayOrder);

        bool OnlineNutritionistTopicDisplayOrderIsAlreadyUsed(int displayOrder, int? updatedOnlineNutritionistTopic = null);

        #endregion

        #region OnlineNutritionistSessionType

        /// <summary>
        /// Inserts a nutritionist sessiontype
        /// </summary>
        /// <param name="sessionType">Nutritionist Subscription session type</param>
        void InsertOnlineNutritionistSessionType(OnlineNutritionistSessionType sessionType);

        /// <summary>
        /// Updates a nutritionist topic
        /// </summary>
        /// <param name="sessionType">Nutritionist Subscription session type</param>
        void UpdateOnlineNutritionistSessionType(OnlineNutritionistSessionType sessionType);

        void DeleteOnlineNutritionistSessionType(OnlineNutritionistSessionType sessionType);

        void DisableOnlineNutritionistSessionType(int sessionTypeId);

        void EnableOnlineNutritionistSessionType(int sessionTypeId);


        /// <summary>
        /// Gets a nutritionist sessiontype
        /// </summary>
        /// <param name="sessionTypeId">Nutritionist Subscription session type identifier</param>
        /// <returns>Nutritionist Subscription session type</returns>
        OnlineNutritionistSessionType GetOnlineNutritionistSessionTypeById(int sessionTypeId);

        /// <summary>
        /// Gets a nutritionist sessiontype
        /// </summary>
        /// <param name="sessionName">Nutritionist Subscription session type</param>
        /// <returns>Nutritionist Subscription session type</returns>
        OnlineNutritionistSessionType GetOnlineNutritionistSessionTypeByName(string sessionName);

        List<OnlineNutritionistSessionType> GetOnlineNutritionistSessionTypesByIds(List<int> sessionTypesIds);

        /// <summary>
        /// Gets a nutritionist sessiontype
        /// </summary>
        /// <returns>Nutritionist Subscription session type</returns>
        IList<OnlineNutritionistSessionType> GetOnlineNutritionistSessionTypes(int deleted = 0, int enabled = 0);

        /// <summary>
        /// Gets all nutritionist sessiontypes
        /// </summary>
        /// <param name="createdFromUtc">Created date from (UTC); null to load all customers</param>
        /// <param name="createdToUtc">Created date to (UTC); null to load all customers</param>
        /// <param name="name">Name; null to load all</param>
        /// <param name="details">Details; null to load all </param>
        /// <param name="deleted">Item deleted</param>
        /// <param name="enabled">Item published</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Nutritionist Subscription topic</returns>
        IPagedList<OnlineNutritionistSessionType> GetAllOnlineNutritionistSessionTypes(DateTime? createdFromUtc = null, DateTime? createdToUtc = null,
            string name = null, string details = null, int deleted = 0, int enabled = 0, int pageIndex = 0, int pageSize = int.MaxValue);

        #endregion

        #region OnlineNutritionistShowBy

        void InsertOnlineNutritionistShowBy(OnlineNutritionistShowBy showBy);

        void UpdateOnlineNutritionistShowBy(OnlineNutritionistShowBy showBy);

        void DeleteOnlineNutritionistShowBy(OnlineNutritionistShowBy showBy);

        void DisableOnlineNutritionistShowBy(int showById);

        void EnableOnlineNutritionistShowBy(int showById);

        OnlineNutritionistShowBy GetOnlineNutritionistShowByById(int showById);

        IList<OnlineNutritionistShowBy> GetOnlineNutritionistShowBys(int deleted = 0, int enabled = 0);

        IPagedList<OnlineNutritionistShowBy> GetAllOnlineNutritionistShowBys(DateTime? createdFromUtc = null, DateTime? createdToUtc = null,
            string publicname = null, string systemname = null, int deleted = 0, int enabled = 0, int pageIndex = 0, int pageSize = int.MaxValue);

        #endregion

        #region OnlineNutritionistTopicMapping

        void InsertOnlineNutritionistTopicMapping(OnlineNutritionistTopicMapping onlineNutritionistTopicMapping);

        void UpdateOnlineNutritionistTopicMapping(OnlineNutritionistTopicMapping onlineNutritionistTopicMapping);

        void DeleteOnlineNutritionistTopicMapping(OnlineNutritionistTopicMapping onlineNutritionistTopicMapping);

        void DisableOnlineNutritionistTopicMapping(int onlineNutritionistTopicMappingId);

        void EnableOnlineNutritionistTopicMapping(int onlineNutritionistTopicMappingId);

        OnlineNutritionistTopicMapping GetOnlineNutritionistTopicMappingById(int onlineNutritionistTopicMappingId);

        IList< OnlineNutritionistTopicMapping> GetOnlineNutritionistTopicMappingsByNutritionistId(int onlineNutritionistId);


        List<int> GetOnlineNutritionistTopicIdsByNutritionistId(int onlineNutritionistId);

        IList<OnlineNutritionistTopicMapping> GetOnlineNutritionistTopicMappingsByNutritionistTopicId(int nutritionistTopicId);

        bool OnlineNutritionistTopicIsMapped(int nutritionistTopicId);

        IList<OnlineNutritionistTopicMapping> GetOnlineNutritionistTopicMappings(int onlineNutritionistId = 0, int nutritionistTopicId = 0, int enabled = 0);

        IPagedList<OnlineNutritionistTopicMapping> GetAllOnlineNutritionistTopicMappings(DateTime? createdFromUtc = null, DateTime? createdToUtc = null,
            int onlineNutritionistId = 0, int nutritionistTopicId = 0, int enabled = 0, int pageIndex = 0, int pageSize = int.MaxValue);

        #endregion

        #region OnlineNutritionistSessionMapping

        void InsertOnlineNutritionistSessionMapping(OnlineNutritionistSessionMapping onlineNutritionistSessionMapping);

        void DeleteOnlineNutritionistSessionMapping(OnlineNutritionistSessionMapping onlineNutritionistSessionMapping);

        IList<OnlineNutritionistSessionMapping> GetOnlineNutritionistSessionMappingsByNutritionistId(int onlineNutritionistId);

        List<TreatmentCourseSessionType> GetTreatmentCourseSessionTypeMaps(int treatmentCourseId);

        List<TreatmentCourseSessionType> GetTreatmentCourseSessionTypeMaps(IEnumerable<int> treatmentCourseIds);

        #endregion

        #region OnlineNutritionist

        void InsertOnlineNutritionist(OnlineNutritionist nutritionist);

        void UpdateOnlineNutritionist(OnlineNutritionist nutritionist);

        void DeleteOnlineNutritionist(OnlineNutritionist nutritionist);

        OnlineNutritionist GetOnlineNutritionistById(int nutritionistId);

        OnlineNutritionist GetOnlineNutritionistByAvailabilitiesExternalId(int availabilitiesExternalId);

        IList<OnlineNutritionist> GetOnlineNutritionistsByIds(int[] specialistsIds);

        OnlineNutritionist GetOnlineNutritionistByCustomerId(int customerId);

        OnlineNutritionist GetOnlineNutritionistByEmail(string nutritionistEmail);

        /// <summary>
        /// Gets the list of distinct doctor names and emails
        /// </summary>
        List<Tuple<string, string>> GetOnlineNutritionistNamesAndEmails(string name = null);

        IPagedList<OnlineNutritionist> GetOnlineNutritionists(int active = 0, int filterId = 0, int topicId = 0,
            int sessionTypeId = 0, int locationId = 0, int languageId = 0, int pageIndex = 0, int pageSize = int.MaxValue, string specialistName = null, decimal? longitude = null, decimal? latitude = null, string condition = null, List<int> doctorIds = null, bool visibleOnlyForImpersonatedUsers = false);

        List<OnlineNutritionist> GetDoctorsForSharingPatient(int currentDoctorId, int customerId);

        #endregion

        #region SharedPatient

        /// <summary>
        ///     Inserts a shared patient
        /// </summary>
        /// <param name="sharedPatient">SharedPatient</param>
        void InsertSharedPatient(SharedPatient sharedPatient);

        /// <summary>
        ///     Gets the shared patients by doctor Id
        /// </summary>
        /// <param name="onlineNutritionistId">Shared patient doctor Id</param> 
        /// <returns>SharedPatient</returns>
        List<SharedPatient> GetSharedPatientsByOnlineNutritionistId(int onlineNutritionistId);

        List<SharedPatient> GetSharedPatientsBySharingOnlineNutritionistId(int onlineNutritionistId);

        #endregion

        #region OnlineNutritionistCustomer

        /// <summary>
        ///     Gets the nutritionists customer Ids
        /// </summary>
        List<int> GetOnlineNutritionistsCustomerIds();

        IPagedList<OnlineNutritionist> GetAllOnlineNutritionists(DateTime? createdFromUtc = null, DateTime? createdToUtc = null,
            string firstName = null, string lastName = null, string email = null, string company = null, int countryId = 0,
            int active = 0, List<int> topicIds = null, List<int> sessionIds = null, int pageIndex = 0, int pageSize = int.MaxValue);

        IQueryable<OnlineNutritionist> GetAllOnlineNutritionists();

        #endregion

        #region OnlineNutritionistTreatmentCourse

        void InsertOnlineNutritionistTreatmentCourse(OnlineNutritionistTreatmentCourse onlineNutritionistTreatmentCourse);

        void UpdateOnlineNutritionistTreatmentCourse(OnlineNutritionistTreatmentCourse onlineNutritionistTreatmentCourse);

        void DeleteOnlineNutritionistTreatmentCourse(OnlineNutritionistTreatmentCourse onlineNutritionistTreatmentCourse);

        OnlineNutritionistTreatmentCourse GetOnlineNutritionistTreatmentCourseById(int id);

        OnlineNutritionistTreatmentCourse GetOnlineNutritionistTreatmentCourseByExternalIdAndTopicMappingId(int externalId, int topicMappingId);

        OnlineNutritionistTreatmentCourse GetPreviousOnlineNutritionistTreatmentCourseById(int treatmentCourseId,
            int onlineNutritionistId, int displayOrder);

        OnlineNutritionistTreatmentCourse GetNextOnlineNutritionistTreatmentCourseById(int treatmentCourseId,
            int onlineNutritionistId, int displayOrder);

        bool DoctorTreatmentCourseDisplayOrderIsAlreadyUsed(int onlineNutritionistTopicMappingId, int displayOrder, int? updatedTreatmentCourseId = null);

        IList<OnlineNutritionistTreatmentCourse> GetAllOnlineNutritionistTreatmentCoursesByOnlineNutritionistId(int onlineNutritionistId, bool? isActive = null);

        IList<OnlineNutritionistTreatmentCourse> GetAllOnlineNutritionistTreatmentCoursesForActiveAndIactiveTopicsByOnlineNutritionistId(int onlineNutritionistId);

        List<OnlineNutritionistTreatmentCourse> GetAllActiveOnlineNutritionistTreatmentCoursesByOnlineNutritionistIds(List<int> nutritionistIds);


        List<OnlineNutritionistTreatmentCourse> GetOnlineNutritionistTreatmentCourses(int onlineNutritionistId,
            int locationId);

        /// <summary>
        /// Checks if there is at least one treatment course using the topic mapping
        /// </summary>
        bool AnyOnlineNutritionistTreatmentCoursesByTopicMappingId(int topicMappingId);


        #endregion

        #region OnlineNutritionistCompany

        IList<OnlineNutritionist> GetAllNutritionistsByCompanyId(int companyId);

        #endregion

        #region OnlineNutritionistOneOffConsultationDuration

        int GetOneOffConsultationDurationForDate(int onlineNutritionistId, DateTime date);

        DateTime? GetOneOffConsultationDurationValidUntilForDate(int onlineNutritionistId, DateTime date);

        DateTime? GetLatestIntervalDurationHistoryDate(int onlineNutritionistId);

        void InsertOnlineNutritionistOneOffConsultationDuration(
            OnlineNutritionistOneOffConsultationDuration intervalDuration);

        bool HasOneOffConsultationDurationHistory(int onlineNutritionistId);

        #endregion

        #region Languages

        IList<LanguageNomenclator> GetAllLanguagesByOnlineNutritionistId(int onlineNutritonistId);

        IList<LanguageNomenclator> GetLanguagesSpokenByAtLeastOneNutritionist();

        #endregion

        #region ProfessionalTitles

        /// <summary>
        /// Gets all professional titles
        /// </summary>
        /// <param name="active">null - load all records, true - load only active, false - load only not active</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Professional titles</returns>
        IPagedList<ProfessionalTitle> GetProfessionalTitles(bool? active = null, int pageIndex = 0, int pageSize = int.MaxValue);

        int CountActiveOnlineNutritionists();

        void InsertProfessionalTitle(ProfessionalTitle professionalTitle);

        void UpdateProfessionalTitle(ProfessionalTitle professionalTitle);

        /// <summary>
        /// Gets professional title by Id
        /// </summary>
        /// <param name="id">Id</param>
        ProfessionalTitle GetProfessionalTitleById(int id);


        #endregion

        #region Doctor search

        List<OnlineNutritionist> GetAllDoctorsByName(string wordKeys);

        #endregion

        #region Locations

        /// <summary>
        /// Gets all locations
        /// </summary>
        /// <param name="enabled">null - load all records, true - load only enabled, false - load only not enabled</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Locations</returns>
        IPagedList<Location> GetLocations(bool? enabled = null, int pageIndex = 0, int pageSize = int.MaxValue);


        IQueryable<OnlineNutritionist> GetOnlineNutritionistsByLocationId(int locationId);

        IList<Location> GetAllLocationsByOnlineNutritionistId(int onlineNutritonistId);

        void InsertLocation(Location location);

        void UpdateLocation(Location location);

        /// <summary>
        /// Returns true if any location is enabled, otherwise false
        /// </summary>
        bool IsAnyLocationAvailable();


        /// <summary>
        /// Returns the list of doctor names which do not have any active medical service with the specificed location
        /// </summary>
        List<string> CheckIfDoctorsHaveServicesInLocation(int locationId, List<int> doctorsIds);

        List<string> CheckIfDoctorsHaveOnlyOneActiveConsultationMedicalService(int locationId, List<int> doctorsIds);

        /// <summary>
        /// Gets a location
        /// </summary>
        /// <param name="id">Location id</param>
        /// <returns>Location</returns>
        Location GetLocationById(int id);

        /// <summary>
        /// Gets a location
        /// </summary>
        /// <param name="externalId">External id</param>
        /// <returns>Location</returns>
        Location GetLocationByExternalId(int externalId);


        List<int> GetLocationsIdsByDoctorId(int doctorId);

        List<Location> GetTreatmentCourseLocations(int treatmentCourseId);


        #endregion

        #region Online nutritionist documents

        /// <summary>
        /// Gets a doctor file by id
        /// </summary>
        /// <param name="id">File id</param>
        /// <returns>Doctor file</returns>
        OnlineNutritionistDocument GetDocumentById(int id);

        /// <summary>
        /// Gets nutritionist document by download id
        /// </summary>
        /// <param name="downloadId">Download id</param>
        /// <returns>Doctor file</returns>
        OnlineNutritionistDocument GetDocumentByDownloadId(int downloadId);

        /// <summary>
        /// Inserts a nutritionist document
        /// </summary>
        /// <param name="file">Doctor file</param>
        void InsertOnlineNutritionistDocument(OnlineNutritionistDocument file);

        /// <summary>
        /// Updates the nutritionist document
        /// </summary>
        /// <param name="file">Doctor file</param>
        void UpdateOnlineNutritionistDocument(OnlineNutritionistDocument file);   


        /// <summary>
        /// Gets nutritionist documents by customerId
        /// </summary>
        /// <param name="customerId">Patient CustomerId</param> 
        List<OnlineNutritionistDocument> GetOnlineNutritionistDocumentByCustomerId(int? customerId);

        /// <summary>
        /// Gets a nutritionist file by doctor identifier
        /// </summary>
        /// <param name="uploadedByCustomerId">Doctor identifier</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Doctor file</returns>
        IPagedList<OnlineNutritionistDocument> GetOnlineNutritionistDocumentsUploadedBy(int uploadedByCustomerId, int pageIndex = 0, int pageSize = int.MaxValue);


        #endregion
    }
}
