/*
 * Provides data access and a few business rules for online nutritionists and the records that hang
 * off them: topics, session types, show-by sort options, topic and session mappings, treatment
 * courses, locations, languages, documents, shared patients and one-off consultation duration
 * history. Methods build LINQ queries on an injected repository's Table, or call its GetById,
 * Insert, Update or Delete, and return lists, paged lists or single entities. Most insert and
 * update methods publish a matching entity event after the repository call. Topics, session types
 * and show-by options are soft-deleted by setting Deleted and updating. Integer filter codes 0, 1
 * and 2 recur in the query methods, where 0 leaves a flag unfiltered.
 */
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Doctors;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.Common;
using Albelio.Services.Events;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Albelio.Services.OnlineNutritionists
{
    /// <summary>
    /// Holds only the injected repositories, event publisher and date helper; every method reads
    /// from or writes through them directly, and the class keeps no caches or counters of its own.
    /// </summary>
    public class OnlineNutritionistService : IOnlineNutritionistService
    {
        #region fields

        /// <summary>
        /// Repositories are used through Table for LINQ queries, which stay deferred until ToList,
        /// FirstOrDefault, Any, Count or a PagedList consumes them, and through GetById, Insert,
        /// Update and Delete for single entities.
        /// </summary>
        private readonly IRepository<OnlineNutritionist> _onlineNutritionistRepository;
        private readonly IRepository<OnlineNutritionistTopic> _onlineNutritionistTopicRepository;
        private readonly IRepository<OnlineNutritionistSessionType> _onlineNutritionistSessionTypeRepository;
        private readonly IRepository<OnlineNutritionistShowBy> _onlineNutritionistShowByRepository;
        private readonly IRepository<OnlineNutritionistSessionMapping> _onlineNutritionistSessionMappingRepository;
        private readonly IRepository<OnlineNutritionistTopicMapping> _onlineNutritionistTopicMappingRepository;
        private readonly IRepository<OnlineNutritionistOneOffConsultationDuration> _onlineNutritionistOneOffConsultationDurationRepository;
        /// <summary>
        /// Receives EntityInserted, EntityUpdated or EntityDeleted after a repository write; soft
        /// deletes are reported as updates because the row remains.
        /// </summary>
        private readonly IEventPublisher _eventPublisher;
        /// <summary>
        /// Read only by GetTopNutritionistTopics, where consultations are joined to treatment
        /// courses to count and total paid sessions per topic.
        /// </summary>
        private readonly IRepository<Consultation> _consultationRepository;
        private readonly IRepository<OnlineNutritionistTreatmentCourse> _onlineNutritionistTreatmentCourseRepository;
        private readonly IRepository<OnlineNutritionistDocument> _onlineNutritionistDocumentRepository;
        private readonly IRepository<ProfessionalTitle> _professionalTitlesRepository;
        private readonly IRepository<SharedPatient> _sharedPatientRepository;
        private readonly IRepository<TreatmentCourseSessionType> _treatmentCourseSessionTypesRepository;
        private readonly IRepository<TreatmentCourseLocation> _treatmentCourseLocationsRepository;
        private readonly IRepository<Location> _locationsRepository;
        private readonly IRepository<OnlineNutritionistLocation> _onlineNutritionistLocationsRepository;
        private readonly IRepository<LanguageNomenclator> _languageNomenclatorRepository;
        private readonly IRepository<OnlineNutritionistLanguage> _onlineNutritionistLanguagesRepository;
        /// <summary>
        /// Used only to turn the starting point of the top-topics report into UTC before it is
        /// compared with CreatedOnUtc.
        /// </summary>
        private readonly IDateTimeHelper _dateTimeHelper;
        #endregion

        #region ctor

        /// <summary>
        /// Stores each dependency as given, without null checks, so a missing repository would only
        /// show up when a method that uses it runs.
        /// </summary>
        public OnlineNutritionistService(IRepository<OnlineNutritionist> onlineNutritionistRepository,
            IRepository<OnlineNutritionistTopic> onlineNutritionistTopicRepository,
            IRepository<OnlineNutritionistSessionType> onlineNutritionistSessionTypeRepository,
            IRepository<OnlineNutritionistShowBy> onlineNutritionistShowByRepository,
            IRepository<OnlineNutritionistSessionMapping> onlineNutritionistSessionMappingRepository,
            IRepository<OnlineNutritionistTopicMapping> onlineNutritionistTopicMappingRepository,
            IRepository<OnlineNutritionistOneOffConsultationDuration> onlineNutritionistOneOffConsultationDurationRepository,
            IEventPublisher eventPublisher,
            IRepository<Consultation> consultationRepository,
            IRepository<OnlineNutritionistTreatmentCourse> onlineNutritionistTreatmentCourseRepository,
            IRepository<OnlineNutritionistDocument> onlineNutritionistDocumentRepository,
            IRepository<ProfessionalTitle> professionalTitlesRepository,
            IRepository<SharedPatient> sharedPatientRepository,
            IRepository<TreatmentCourseSessionType> treatmentCourseSessionTypesRepository,
            IRepository<TreatmentCourseLocation> treatmentCourseLocationsRepository,
            IRepository<Location> locationsRepository,
            IRepository<OnlineNutritionistLocation> onlineNutritionistLocationsRepository,
            IRepository<LanguageNomenclator> languageNomenclatorRepository,
            IRepository<OnlineNutritionistLanguage> onlineNutritionistLanguagesRepository,
            IDateTimeHelper dateTimeHelper)
        {
            _onlineNutritionistRepository = onlineNutritionistRepository;
            _onlineNutritionistTopicRepository = onlineNutritionistTopicRepository;
            _onlineNutritionistSessionTypeRepository = onlineNutritionistSessionTypeRepository;
            _onlineNutritionistShowByRepository = onlineNutritionistShowByRepository;
            _onlineNutritionistSessionMappingRepository = onlineNutritionistSessionMappingRepository;
            _onlineNutritionistTopicMappingRepository = onlineNutritionistTopicMappingRepository;
            _onlineNutritionistOneOffConsultationDurationRepository = onlineNutritionistOneOffConsultationDurationRepository;
            _eventPublisher = eventPublisher;
            _consultationRepository = consultationRepository;
            _onlineNutritionistTreatmentCourseRepository = onlineNutritionistTreatmentCourseRepository;
            _onlineNutritionistDocumentRepository = onlineNutritionistDocumentRepository;
            _professionalTitlesRepository = professionalTitlesRepository;
            _sharedPatientRepository = sharedPatientRepository;
            _treatmentCourseSessionTypesRepository = treatmentCourseSessionTypesRepository;
            _treatmentCourseLocationsRepository = treatmentCourseLocationsRepository;
            _locationsRepository = locationsRepository;
            _onlineNutritionistLocationsRepository = onlineNutritionistLocationsRepository;
            _languageNomenclatorRepository = languageNomenclatorRepository;
            _onlineNutritionistLanguagesRepository = onlineNutritionistLanguagesRepository;
            _dateTimeHelper = dateTimeHelper;
        }
        #endregion

        #region Topics

        /// <summary>
        /// Inserts an online nutritionist topic
        /// </summary>
        /// <param name="topic">Online nutritionist topic</param>
        public void InsertOnlineNutritionistTopic(OnlineNutritionistTopic topic)
        {
            // A null topic is rejected before any repository call, so no event fires for it.
            if (topic == null)
                throw new ArgumentNullException("onlineNutritionistTopic");

            // The event follows Insert, so an exception thrown by the repository also stops the
            // notification.
            _onlineNutritionistTopicRepository.Insert(topic);

            //event notification
            _eventPublisher.EntityInserted(topic);
        }

        /// <summary>
        /// Updates the online nutritionist topic
        /// </summary>
        /// <param name="topic">Online nutritionist topic</param>
        public void UpdateOnlineNutritionistTopic(OnlineNutritionistTopic topic)
        {
            if (topic == null)
                throw new ArgumentNullException("onlineNutritionistTopic");

            _onlineNutritionistTopicRepository.Update(topic);

            //event notification
            _eventPublisher.EntityUpdated(topic);
        }

        /// <summary>
        /// Deletes an online nutritionist topic
        /// </summary>
        /// <param name="topic">Online nutritionist topic</param>       
        public void DeleteOnlineNutritionistTopic(OnlineNutritionistTopic topic)
        {
            if (topic == null)
                throw new ArgumentNullException("onlineNutritionistTopic");
            // Topics are soft-deleted: the row stays, Deleted is set and the change is saved with
            // Update, which is why the event published is EntityUpdated rather than EntityDeleted.
            // Readers filter on Deleted to hide the topic.
            topic.Deleted = true;
            _onlineNutritionistTopicRepository.Update(topic);

            //event notification
            _eventPublisher.EntityUpdated(topic);
        }

        /// <summary>
        /// Gets an online nutritionist topic
        /// </summary>
        /// <param name="topicId">Online nutritionist topic identifier</param>
        /// <returns>Online nutritionist topic</returns>
        public OnlineNutritionistTopic GetOnlineNutritionistTopicById(int topicId)
        {
            // An identifier of 0 returns null without touching the repository, as the other
            // GetById wrappers in this class do.
            if (topicId == 0)
                return null;

            return _onlineNutritionistTopicRepository.GetById(topicId);
        }

        /// <summary>
        /// Returns the first topic whose ExternalId matches, or null; unlike the Id lookup there is
        /// no guard for 0, so 0 is queried like any other value.
        /// </summary>
        public OnlineNutritionistTopic GetOnlineNutritionistTopicByExternalId(int externalId)
        {
            return _onlineNutritionistTopicRepository.Table.FirstOrDefault(x => x.ExternalId == externalId);
        }

        /// <summary>
        /// Gets online nutritionist topic by name
        /// </summary>
        /// <param name="topicName">Online nutritionist topic name</param>
        /// <returns>Online nutritionist topic</returns>
        public OnlineNutritionistTopic GetOnlineNutritionistTopicByName(string topicName)
        {
            if (string.IsNullOrEmpty(topicName))
                return null;

            // Matches by substring, not equality, so a search for a short name can return a topic
            // with a longer name containing it. No order is applied, so among several matches the
            // row returned is whichever the database yields first.
            return _onlineNutritionistTopicRepository.Table.FirstOrDefault(c => c.Name.Contains(topicName));
        }

        public IList<string> GetOnlineNutritionistTopicNames(string name = null)
        {
            // The whole topic table is loaded with ToList before GetLocalized runs, because the
            // localized name is resolved in memory. Both sides are lowercased, so the search is
            // case-insensitive, and a null or empty name keeps every name. Deleted topics are not
            // excluded. Example: with localized names Weight, Sleep and Weightlifting and name
            // "WEIGHT", the result is Weight, Weightlifting.
            return _onlineNutritionistTopicRepository.Table.ToList().Select(x => x.GetLocalized(t => t.Name)).Where(x => string.IsNullOrEmpty(name) || x.ToLower().Contains(name.ToLower())).OrderBy(x => x).ToList();
        }

        /// <summary>
        /// Gets all online nutritionist topics
        /// </summary>
        /// <param name="deleted"></param>
        /// <returns>Online nutritionist topics</returns>
        public IList<OnlineNutritionistTopic> GetOnlineNutritionistTopics(bool? deleted = null, bool onlyAssignedTopics = false)
        {
            IQueryable<OnlineNutritionistTopic> topicIds;
            // With onlyAssignedTopics the source becomes the topic mappings: only topics
            // referenced by at least one enabled mapping whose nutritionist is Active are kept.
            if (onlyAssignedTopics)
            {
                var query = _onlineNutritionistTopicMappingRepository.Table.Where(x => x.Enabled == true && x.OnlineNutritionist.Active);

                // Distinct collapses a topic mapped by several nutritionists into one entry;
                // without it the same topic would appear once per mapping.
                topicIds = query.Select(x => x.OnlineNutritionistTopic).Distinct();
            }
            else
            {
                topicIds = _onlineNutritionistTopicRepository.Table;
            }

            // A null deleted flag keeps both deleted and live topics; true or false restricts the
            // list. The filter runs after the source is chosen, so it applies in both branches.
            if (deleted != null)
                topicIds = topicIds.Where(c => c.Deleted == deleted);

            // Sorting by Name comes last, after Distinct, so the list is alphabetical whichever
            // branch built it.
            topicIds = topicIds.OrderBy(c => c.Name);
            return topicIds.ToList();
        }

        /// <summary>
        /// Gets all online nutritionist topics
        /// </summary>
        /// <param name="createdFromUtc">Log item creation from; null to load all</param>
        /// <param name="createdToUtc">Log item creation to; null to load all</param>
        /// <param name="name">Name</param>
        /// <param name="details">Details</param>
        /// <param name="deleted"></param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Log item items</returns>
        public IPagedList<OnlineNutritionistTopic> GetAllOnlineNutritionistTopics(DateTime? createdFromUtc = null,
             DateTime? createdToUtc = null, string name = null, string details = null, int deleted = 0,
            int pageIndex = 0, int pageSize = int.MaxValue)
        {
            // Every filter below is optional and combined with AND; nothing runs until PagedList
            // consumes the query.
            var query = _onlineNutritionistTopicRepository.Table;

            // Both date bounds are inclusive: a topic created exactly at createdFromUtc or
            // createdToUtc is kept.
            if (createdFromUtc.HasValue)
                query = query.Where(c => createdFromUtc.Value <= c.CreatedOnUtc);

            if (createdToUtc.HasValue)
                query = query.Where(c => createdToUtc.Value >= c.CreatedOnUtc);

            if (!string.IsNullOrEmpty(name))
                query = query.Where(c => c.Name.Contains(name));

            if (!string.IsNullOrEmpty(details))
                query = query.Where(c => c.Details.Contains(details));

            // The deleted code is 0 for no filter, 1 for live topics only (Deleted false) and 2
            // for deleted ones only; any other value behaves like 0.
            if (deleted == 2)
                query = query.Where(c => c.Deleted == true);
            else if (deleted == 1)
                query = query.Where(c => c.Deleted == false);

            // Ordered by DisplayOrder, the same sequence the next and previous topic lookups walk
            // through.
            query = query.OrderBy(c => c.DisplayOrder);

            return new PagedList<OnlineNutritionistTopic>(query, pageIndex, pageSize);
        }

        public List<TopSpecialtiesLine> GetTopNutritionistTopics(TopBy topBy, int topCount, DateTime startFrom)
        {
            // The caller's start point goes through the date helper with DateTimeKind.Utc before
            // it is compared with consultation CreatedOnUtc values.
            var startFromUtc = _dateTimeHelper.ConvertToUtcTime(startFrom, DateTimeKind.Utc);

            var topics = _onlineNutritionistTopicRepository.Table;

            var treatmentCourses = _onlineNutritionistTreatmentCourseRepository.Table;

            // First join: each topic is paired with every treatment course whose topic mapping
            // points at it, so a topic offered by three courses yields three pairs.
            var topicConsultationCost = topics
                .Join(treatmentCourses, topic => topic.Id, treatmentCourse =>
                    treatmentCourse.OnlineNutritionistTopicMapping.OnlineNutritionistTopicId,
                    (topic, treatmentCourse) => new
                    {
                        topic = topic,
                        treatmentCourse = treatmentCourse
                    });
            var consultations = _consultationRepository.Table;

            // Second join: a consultation belongs to a pair when its
            // ChosenDoctorConsultationTypeId equals the treatment course Id. Only the fields
            // needed for filtering and totals are projected.
            var consultationCosts = topicConsultationCost
                .Join(consultations, c => c.treatmentCourse.Id,
                    cons => cons.ChosenDoctorConsultationTypeId,
                    (x, cons) => new
                    {
                        IsDeleted = cons.Deleted,
                        IsPaid = cons.IsPaidByCustomer,
                        CreatedOn = cons.CreatedOnUtc,
                        TopicId = x.topic.Id,
                        Cost = cons.FinalCost
                    });

            // Keeps paid, non-deleted consultations created at or after the start, then groups
            // them by topic. Example: topic 4 with paid consultations of FinalCost 40 and 60 plus
            // one unpaid one gives TotalQuantity 2 and TotalValue 100.
            var result = consultationCosts
                .Where(x => x.IsPaid && !x.IsDeleted && x.CreatedOn >= startFromUtc)
                .GroupBy(x => x.TopicId, (topicId, consultation) =>
                    new TopSpecialtiesLine
                    {
                        TopicId = topicId,
                        TotalQuantity = consultation.Count(),
                        TotalValue = consultation.Sum(c => c.Cost)
                    });

            // QuantityThenValue ranks by count and breaks ties by total value; ValueThenQuantity
            // does the reverse. Any other TopBy value applies no ordering, so Take then picks
            // groups in database order.
            if (topBy == TopBy.QuantityThenValue)
                result = result.OrderByDescending(x => x.TotalQuantity).ThenByDescending(x => x.TotalValue);
            else if (topBy == TopBy.ValueThenQuantity)
                result = result.OrderByDescending(x => x.TotalValue).ThenByDescending(x => x.TotalQuantity);

            // Take limits the number of topics returned; everything up to ToList runs as a single
            // query.
            result = result.Take(topCount);
            return result.ToList();
        }

        /// <summary>
        /// Gets a next online nutritionist topic
        /// </summary>
        /// <param name="topicId">Online nutritionist topic identifier</param>
        /// <param name="displayOrder">Online nutritionist topic DisplayOrder</param>
        /// <returns>Online nutritionist topic</returns>
        public OnlineNutritionistTopic GetNextOnlineNutritionistTopicById(int topicId, int displayOrder)
        {
            // An id of 0 means there is no current topic and returns null.
            if (topicId == 0)
                return null;

            // Picks the topic with the smallest DisplayOrder strictly above the given one, leaving
            // out the current topic. Example: orders 1, 3, 5 and current order 3 give the topic at
            // 5; another topic sharing order 3 is skipped because the comparison is strict.
            return _onlineNutritionistTopicRepository.Table.Where(x => x.Id != topicId && x.DisplayOrder > displayOrder).OrderBy(x => x.DisplayOrder).FirstOrDefault();
        }

        /// <summary>
        /// Gets a previous online nutritionist topic
        /// </summary>
        /// <param name="topicId">Online nutritionist topic identifier</param>
        /// <param name="displayOrder">Online nutritionist topic DisplayOrder</param>
        /// <returns>Online nutritionist topic</returns>
        public OnlineNutritionistTopic GetPreviousOnlineNutritionistTopicById(int topicId, int displayOrder)
        {
            if (topicId == 0)
                return null;

            // Mirror of the next lookup: the largest DisplayOrder strictly below the given one.
            // With orders 1, 3, 5 and current 3 the topic at 1 is returned; at the first position
            // the result is null.
            return _onlineNutritionistTopicRepository.Table.Where(x => x.Id != topicId && x.DisplayOrder < displayOrder).OrderByDescending(x => x.DisplayOrder).FirstOrDefault();
        }

        public bool OnlineNutritionistTopicDisplayOrderIsAlreadyUsed(int displayOrder, int? updatedOnlineNutritionistTopic = null)
        {
            // Only the first topic holding this DisplayOrder is examined, deleted topics included.
            var dbTopic = _onlineNutritionistTopicRepository.Table.FirstOrDefault(x => x.DisplayOrder == displayOrder);
            // When editing, the topic being edited may keep its own order. Example: order 5
            // belongs to topic 7; passing 7 returns false, passing 9 returns true, and passing
            // null for a new topic returns true.
            if ((dbTopic != null) && (updatedOnlineNutritionistTopic != null))
            {
                return dbTopic.Id != updatedOnlineNutritionistTopic;
            }
            else
            {
                return dbTopic != null;
            }
        }
        #endregion
        #region ConsultationSessionType      

        /// <summary>
        /// Inserts a session type
        /// </summary>
        /// <param name="sessionType">onlineNutritionistSessionType</param>
        public void InsertOnlineNutritionistSessionType(OnlineNutritionistSessionType sessionType)
        {
            if (sessionType == null)
                throw new ArgumentNullException("onlineNutritionistSessionType");

            _onlineNutritionistSessionTypeRepository.Insert(sessionType);

            //event notification
            _eventPublisher.EntityInserted(sessionType);
        }

        /// <summary>
        /// Updates the onlineNutritionistSessionType
        /// </summary>
        /// <param name="sessionType">onlineNutritionistSessionType</param>
        public void UpdateOnlineNutritionistSessionType(OnlineNutritionistSessionType sessionType)
        {
            if (sessionType == null)
                throw new ArgumentNullException("onlineNutritionistSessionType");

            _onlineNutritionistSessionTypeRepository.Update(sessionType);

            //event notification
            _eventPublisher.EntityUpdated(sessionType);
        }

        /// <summary>
        /// Deletes a  onlineNutritionistSessionType
        /// </summary>
        /// <param name="sessionType">onlineNutritionistSessionType</param> 
        public void DeleteOnlineNutritionistSessionType(OnlineNutritionistSessionType sessionType)
        {
            if (sessionType == null)
                throw new ArgumentNullException("onlineNutritionistSessionType");

            // Session types are soft-deleted like topics: Deleted is set, the row is updated and
            // EntityUpdated is published.
            sessionType.Deleted = true;
            _onlineNutritionistSessionTypeRepository.Update(sessionType);

            //event notification
            _eventPublisher.EntityUpdated(sessionType);
        }

        public void DisableOnlineNutritionistSessionType(int sessionTypeId)
        {
            // Validation runs in two steps: an id of 0 throws ArgumentException, and an id with no
            // stored row throws ArgumentNullException. Only then is Enabled changed and saved.
            if (sessionTypeId == 0)
                throw new ArgumentException("onlineNutritionistSessionTypeId");

            var onlineNutritionistSessionType = _onlineNutritionistSessionTypeRepository.GetById(sessionTypeId);
            if (onlineNutritionistSessionType == null)
                throw new ArgumentNullException("onlineNutritionistSessionType");

            // Disabling changes only Enabled and leaves Deleted as it was, so
            // EnableOnlineNutritionistSessionType can turn the same row back on.
            onlineNutritionistSessionType.Enabled = false;
            _onlineNutritionistSessionTypeRepository.Update(onlineNutritionistSessionType);

            //event notification
            _eventPublisher.EntityUpdated(onlineNutritionistSessionType);
        }

        /// <summary>
        /// Same checks as the disable method, setting Enabled to true; calling it on a row that is
        /// already enabled still saves and publishes an update.
        /// </summary>
        public void EnableOnlineNutritionistSessionType(int sessionTypeId)
        {
            if (sessionTypeId == 0)
                throw new ArgumentException("onlineNutritionistSessionTypeId");

            var onlineNutritionistSessionType = _onlineNutritionistSessionTypeRepository.GetById(sessionTypeId);
            if (onlineNutritionistSessionType == null)
                throw new ArgumentNullException("onlineNutritionistSessionType");

            onlineNutritionistSessionType.Enabled = true;
            _onlineNutritionistSessionTypeRepository.Update(onlineNutritionistSessionType);

            //event notification
            _eventPublisher.EntityUpdated(onlineNutritionistSessionType);
        }

        /// <summary>
        /// Gets a onlineNutritionistSessionType
        /// </summary>
        /// <param name="sessionTypeId">onlineNutritionistSessionType identifier</param>
        /// <returns>onlineNutritionistSessionType</returns>
        public OnlineNutritionistSessionType GetOnlineNutritionistSessionTypeById(int sessionTypeId)
        {
            if (sessionTypeId == 0)
                return null;

            return _onlineNutritionistSessionTypeRepository.GetById(sessionTypeId);
        }

        /// <summary>
        /// Gets a onlineNutritionistSessionType
        /// </summary>
        /// <param name="sessionName">onlineNutritionistSessionType name</param>
        /// <returns>onlineNutritionistSessionType</returns>
        public OnlineNutritionistSessionType GetOnlineNutritionistSessionTypeByName(string sessionName)
        {
            if (string.IsNullOrEmpty(sessionName))
                return null;

            // Substring match on Name returning the first row found, so a short name can match a
            // longer one. CheckIfDoctorsHaveOnlyOneActiveConsultationMedicalService uses this
            // lookup to find the face-to-face type by its enum name.
            return _onlineNutritionistSessionTypeRepository.Table.Where(c => c.Name.Contains(sessionName)).FirstOrDefault();
        }

        /// <summary>
        /// Gets onlineNutritionistSessionTypes
        /// </summary>
        /// <param name="sessionTypesIds">onlineNutritionistSessionTypes ids</param>
        /// <returns>onlineNutritionistSessionTypes</returns>
        public List<OnlineNutritionistSessionType> GetOnlineNutritionistSessionTypesByIds(List<int> sessionTypesIds)
        {
            // Null or empty input returns null, not an empty list.
            if (sessionTypesIds == null || !sessionTypesIds.Any())
                return null;

            // Contains over the id list becomes an SQL IN filter; ids with no row are simply
            // absent from the result.
            return _onlineNutritionistSessionTypeRepository.Table.Where(x => sessionTypesIds.Contains(x.Id)).ToList();
        }

        /// <summary>
        /// Gets all  onlineNutritionistSessionTypes
        /// </summary>
        /// <param name="deleted"></param>
        /// <param name="enabled"></param>
        /// <returns>List Items</returns>
        public IList<OnlineNutritionistSessionType> GetOnlineNutritionistSessionTypes(int deleted = 0, int enabled = 0)
        {
            var query = _onlineNutritionistSessionTypeRepository.Table;

            // Code 2 means opposite things for the two flags: deleted 2 keeps rows with Deleted
            // true, while enabled 2 keeps rows with Enabled false. Code 1 keeps non-deleted or
            // enabled rows, and 0 skips the filter.
            if (deleted == 2)
                query = query.Where(c => c.Deleted == true);
            else if (deleted == 1)
                query = query.Where(c => c.Deleted == false);

            if (enabled == 2)
                query = query.Where(c => c.Enabled == false);
            else if (enabled == 1)
                query = query.Where(c => c.Enabled == true);

            // Sorted alphabetically by Name, unlike the paged variant below, which puts the newest
            // first.
            query = query.OrderBy(c => c.Name);
            return query.ToList();
        }

        /// <summary>
        /// Gets all  onlineNutritionistSessionTypes
        /// </summary>
        /// <param name="createdFromUtc">Log item creation from; null to load all</param>
        /// <param name="createdToUtc">Log item creation to; null to load all</param>
        /// <param name="name">Name</param>
        /// <param name="details">Details</param>
        /// <param name="deleted"></param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Log item items</returns>
        public IPagedList<OnlineNutritionistSessionType> GetAllOnlineNutritionistSessionTypes(DateTime? createdFromUtc = null,
             DateTime? createdToUtc = null, string name = null, string details = null, int deleted = 0, int enabled = 0,
            int pageIndex = 0, int pageSize = int.MaxValue)
        {
            // Same optional filters as the topic variant plus the enabled code; both date bounds
            // are inclusive.
            var query = _onlineNutritionistSessionTypeRepository.Table;

            if (createdFromUtc.HasValue)
                query = query.Where(c => createdFromUtc.Value <= c.CreatedOnUtc);

            if (createdToUtc.HasValue)
                query = query.Where(c => createdToUtc.Value >= c.CreatedOnUtc);

            if (!string.IsNullOrEmpty(name))
                query = query.Where(c => c.Name.Contains(name));

            if (!string.IsNullOrEmpty(details))
                query = query.Where(c => c.Details.Contains(details));

            if (deleted == 2)
                query = query.Where(c => c.Deleted == true);
            else if (deleted == 1)
                query = query.Where(c => c.Deleted == false);

            if (enabled == 2)
                query = query.Where(c => c.Enabled == false);
            else if (enabled == 1)
                query = query.Where(c => c.Enabled == true);

            // Newest first by CreatedOnUtc before paging.
            query = query.OrderByDescending(c => c.CreatedOnUtc);
            return new PagedList<OnlineNutritionistSessionType>(query, pageIndex, pageSize);
        }
        #endregion

        #region ShowBy
        /// <summary>
        /// Inserts a showby filter
        /// </summary>
        /// <param name="showBy">onlineNutritionistShowBy</param>
        public void InsertOnlineNutritionistShowBy(OnlineNutritionistShowBy showBy)
        {
            if (showBy == null)
                throw new ArgumentNullException("onlineNutritionistShowBy");

            _onlineNutritionistShowByRepository.Insert(showBy);

            //event notification
            _eventPublisher.EntityInserted(showBy);
        }

        /// <summary>
        /// Updates the onlineNutritionistShowBy
        /// </summary>
        /// <param name="showBy">onlineNutritionistShowBy</param>
        public void UpdateOnlineNutritionistShowBy(OnlineNutritionistShowBy showBy)
        {
            if (showBy == null)
                throw new ArgumentNullException("onlineNutritionistShowBy");

            _onlineNutritionistShowByRepository.Update(showBy);

            //event notification
            _eventPublisher.EntityUpdated(showBy);
        }

        /// <summary>
        /// Deletes a  onlineNutritionistShowBy
        /// </summary>
        /// <param name="showBy">onlineNutritionistShowBy</param> 
        public void DeleteOnlineNutritionistShowBy(OnlineNutritionistShowBy showBy)
        {
            if (showBy == null)
                throw new ArgumentNullException("onlineNutritionistShowBy");

            // Show-by options are soft-deleted the same way as topics and session types.
            showBy.Deleted = true;
            _onlineNutritionistShowByRepository.Update(showBy);

            //event notification
            _eventPublisher.EntityUpdated(showBy);
        }

        public void DisableOnlineNutritionistShowBy(int showById)
        {
            if (showById == 0)
                throw new ArgumentException("onlineNutritionistShowById");

            var onlineNutritionistShowBy = _onlineNutritionistShowByRepository.GetById(showById);
            if (onlineNutritionistShowBy == null)
                throw new ArgumentNullException("onlineNutritionistShowBy");

            // Only Enabled changes; a disabled option is still listed by
            // GetOnlineNutritionistShowBys when enabled is 0 or 2.
            onlineNutritionistShowBy.Enabled = false;
            _onlineNutritionistShowByRepository.Update(onlineNutritionistShowBy);

            //event notification
            _eventPublisher.EntityUpdated(onlineNutritionistShowBy);
        }

        public void EnableOnlineNutritionistShowBy(int showById)
        {
            if (showById == 0)
                throw new ArgumentException("onlineNutritionistShowById");

            var onlineNutritionistShowBy = _onlineNutritionistShowByRepository.GetById(showById);
            if (onlineNutritionistShowBy == null)
                throw new ArgumentNullException("onlineNutritionistShowBy");

            onlineNutritionistShowBy.Enabled = true;
            _onlineNutritionistShowByRepository.Update(onlineNutritionistShowBy);

            //event notification
            _eventPublisher.EntityUpdated(onlineNutritionistShowBy);
        }

        /// <summary>
        /// Gets a onlineNutritionistShowBy
        /// </summary>
        /// <param name="showById">onlineNutritionistShowBy identifier</param>
        /// <returns>onlineNutritionistShowBy</returns>
        public OnlineNutritionistShowBy GetOnlineNutritionistShowByById(int showById)
        {
            // Returning null for 0 lets GetOnlineNutritionists pass a filterId of 0 without a
            // repository call.
            if (showById == 0)
                return null;

            return _onlineNutritionistShowByRepository.GetById(showById);
        }

        /// <summary>
        /// Gets all  onlineNutritionistShowBy
        /// </summary>
        /// <param name="enabled"></param>
        /// <param name="deleted"></param>
        /// <returns>List Items</returns>
        public IList<OnlineNutritionistShowBy> GetOnlineNutritionistShowBys(int deleted = 0, int enabled = 0)
        {
            // Deleted and enabled codes work as in the session type lists; the result is sorted by
            // DisplayOrder, the order in which sort options are presented.
            var query = _onlineNutritionistShowByRepository.Table;

            if (deleted == 2)
                query = query.Where(c => c.Deleted == true);
            else if (deleted == 1)
                query = query.Where(c => c.Deleted == false);

            if (enabled == 2)
                query = query.Where(c => c.Enabled == false);
            else if (enabled == 1)
                query = query.Where(c => c.Enabled == true);

            query = query.OrderBy(c => c.DisplayOrder);
            return query.ToList();
        }

        /// <summary>
        /// Gets all  onlineNutritionistShowBy
        /// </summary>
        /// <param name="createdFromUtc">Log item creation from; null to load all</param>
        /// <param name="createdToUtc">Log item creation to; null to load all</param>
        /// <param name="publicname">Name</param>
        /// <param name="systemname">Details</param>
        /// <param name="deleted"></param>
        /// <param name="enabled"></param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Log item items</returns>
        public IPagedList<OnlineNutritionistShowBy> GetAllOnlineNutritionistShowBys(DateTime? createdFromUtc = null,
             DateTime? createdToUtc = null, string publicname = null, string systemname = null, int deleted = 0, int enabled = 0,
            int pageIndex = 0, int pageSize = int.MaxValue)
        {
            // publicname and systemname are substring filters on PublicName and SystemName; the
            // rest mirrors GetAllOnlineNutritionistSessionTypes except that ordering is by
            // DisplayOrder.
            var query = _onlineNutritionistShowByRepository.Table;

            if (createdFromUtc.HasValue)
                query = query.Where(c => createdFromUtc.Value <= c.CreatedOnUtc);

            if (createdToUtc.HasValue)
                query = query.Where(c => createdToUtc.Value >= c.CreatedOnUtc);

            if (!string.IsNullOrEmpty(publicname))
                query = query.Where(c => c.PublicName.Contains(publicname));

            if (!string.IsNullOrEmpty(systemname))
                query = query.Where(c => c.SystemName.Contains(systemname));

            if (deleted == 2)
                query = query.Where(c => c.Deleted == true);
            else if (deleted == 1)
                query = query.Where(c => c.Deleted == false);

            if (enabled == 2)
                query = query.Where(c => c.Enabled == false);
            else if (enabled == 1)
                query = query.Where(c => c.Enabled == true);

            query = query.OrderBy(c => c.DisplayOrder);
            return new PagedList<OnlineNutritionistShowBy>(query, pageIndex, pageSize);
        }
        #endregion
        /// <summary>
        /// Topic mappings link a nutritionist to a topic and carry their own Enabled flag; they are
        /// inserted and deleted outright, each with its event.
        /// </summary>
        public void InsertOnlineNutritionistTopicMapping(OnlineNutritionistTopicMapping onlineNutritionistTopicMapping)
        {
            if (onlineNutritionistTopicMapping == null)
                throw new ArgumentNullException("onlineNutritionistTopicMapping");

            _onlineNutritionistTopicMappingRepository.Insert(onlineNutritionistTopicMapping);

            //event notification
            _eventPublisher.EntityInserted(onlineNutritionistTopicMapping);
        }

        public void UpdateOnlineNutritionistTopicMapping(OnlineNutritionistTopicMapping onlineNutritionistTopicMapping)
        {
            if (onlineNutritionistTopicMapping == null)
                throw new ArgumentNullException("onlineNutritionistTopicMapping");

            _onlineNutritionistTopicMappingRepository.Update(onlineNutritionistTopicMapping);

            //event notification
            _eventPublisher.EntityUpdated(onlineNutritionistTopicMapping);
        }

        public void DeleteOnlineNutritionistTopicMapping(OnlineNutritionistTopicMapping onlineNutritionistTopicMapping)
        {
            if (onlineNutritionistTopicMapping == null)
                throw new ArgumentNullException("onlineNutritionistTopicMapping");

            // Unlike topics, a mapping is removed with a hard Delete and EntityDeleted is
            // published.
            _onlineNutritionistTopicMappingRepository.Delete(onlineNutritionistTopicMapping);

            //event notification
            _eventPublisher.EntityDeleted(onlineNutritionistTopicMapping);
        }

        public void DisableOnlineNutritionistTopicMapping(int onlineNutritionistTopicMappingId)
        {
            // Same validation as the session type pair: 0 throws ArgumentException and an unknown
            // id throws ArgumentNullException before Enabled is touched.
            if (onlineNutritionistTopicMappingId == 0)
                throw new ArgumentException("onlineNutritionistTopicMappingId");

            var onlineNutritionistTopicMapping = _onlineNutritionistTopicMappingRepository.GetById(onlineNutritionistTopicMappingId);
            if (onlineNutritionistTopicMapping == null)
                throw new ArgumentNullException("onlineNutritionistTopicMapping");

            onlineNutritionistTopicMapping.Enabled = false;
            _onlineNutritionistTopicMappingRepository.Update(onlineNutritionistTopicMapping);

            //event notification
            _eventPublisher.EntityUpdated(onlineNutritionistTopicMapping);
        }

        public void EnableOnlineNutritionistTopicMapping(int onlineNutritionistTopicMappingId)
        {
            if (onlineNutritionistTopicMappingId == 0)
                throw new ArgumentException("onlineNutritionistTopicMappingId");

            var onlineNutritionistTopicMapping = _onlineNutritionistTopicMappingRepository.GetById(onlineNutritionistTopicMappingId);
            if (onlineNutritionistTopicMapping == null)
                throw new ArgumentNullException("onlineNutritionistTopicMapping");

            onlineNutritionistTopicMapping.Enabled = true;
            _onlineNutritionistTopicMappingRepository.Update(onlineNutritionistTopicMapping);

            //event notification
            _eventPublisher.EntityUpdated(onlineNutritionistTopicMapping);
        }

        public OnlineNutritionistTopicMapping GetOnlineNutritionistTopicMappingById(int onlineNutritionistTopicMappingId)
        {
            if (onlineNutritionistTopicMappingId == 0)
                return null;

            return _onlineNutritionistTopicMappingRepository.GetById(onlineNutritionistTopicMappingId);
        }

        public IList<OnlineNutritionistTopicMapping> GetOnlineNutritionistTopicMappingsByNutritionistId(int onlineNutritionistId)
        {
            // An id of 0 yields an empty list rather than null, so callers can iterate the result
            // directly.
            if (onlineNutritionistId == 0)
                return new List<OnlineNutritionistTopicMapping>();

            // Only enabled mappings whose topic is not soft-deleted are returned, newest first; a
            // disabled mapping or a deleted topic hides the link without removing it.
            return _onlineNutritionistTopicMappingRepository.Table.Where(c => c.OnlineNutritionistId == onlineNutritionistId && c.Enabled && c.OnlineNutritionistTopic.Deleted == false)
                .OrderByDescending(c => c.CreatedOnUtc).ToList();
        }

        public List<int> GetOnlineNutritionistTopicIdsByNutritionistId(int onlineNutritionistId)
        {
            if (onlineNutritionistId == 0)
                return new List<int>();

            // Same filter as the mappings method, projected to topic ids in SQL so only integers
            // are loaded; no ordering is applied.
            return _onlineNutritionistTopicMappingRepository.Table.Where(c => c.OnlineNutritionistId == onlineNutritionistId && c.Enabled && c.OnlineNutritionistTopic.Deleted == false)
                .Select(t => t.OnlineNutritionistTopicId).ToList();
        }

        public IList<OnlineNutritionistTopicMapping> GetOnlineNutritionistTopicMappingsByNutritionistTopicId(int nutritionistTopicId)
        {
            if (nutritionistTopicId == 0)
                return new List<OnlineNutritionistTopicMapping>();

            // Lists all nutritionists' links to one topic under the same enabled and not-deleted
            // rules, newest first.
            return _onlineNutritionistTopicMappingRepository.Table.Where(c => c.OnlineNutritionistTopicId == nutritionistTopicId && c.Enabled && c.OnlineNutritionistTopic.Deleted == false)
                .OrderByDescending(c => c.CreatedOnUtc).ToList();
        }

        /// <summary>
        /// Is specialist topic mapped
        /// </summary>
        /// <param name="nutritionistTopicId">Specialist topic id</param>
        /// <returns></returns>
        public bool OnlineNutritionistTopicIsMapped(int nutritionistTopicId)
        {
            if (nutritionistTopicId == 0)
                return false;

            // Any mapping counts, enabled or not, whatever the topic's Deleted flag.
            return _onlineNutritionistTopicMappingRepository.Table.Any(c =>
                c.OnlineNutritionistTopicId == nutritionistTopicId);
        }

        /// <summary>
        /// Filters are optional and 0 skips the nutritionist or topic filter. The topic's Deleted
        /// check is applied only when nutritionistTopicId is given, so with a topic id of 0
        /// mappings to deleted topics are included.
        /// </summary>
        public IList<OnlineNutritionistTopicMapping> GetOnlineNutritionistTopicMappings(int onlineNutritionistId = 0, int nutritionistTopicId = 0,
            int enabled = 0)
        {
            var query = _onlineNutritionistTopicMappingRepository.Table;

            if (onlineNutritionistId > 0)
                query = query.Where(c => c.OnlineNutritionistId == onlineNutritionistId);

            if (nutritionistTopicId > 0)
                query = query.Where(c => c.OnlineNutritionistTopicId == nutritionistTopicId && c.OnlineNutritionistTopic.Deleted == false);

            if (enabled == 2)
                query = query.Where(c => c.Enabled == false);
            else if (enabled == 1)
                query = query.Where(c => c.Enabled == true);

            query = query.OrderByDescending(c => c.CreatedOnUtc);
            return query.ToList();
        }

        /// <summary>
        /// Paged form of GetOnlineNutritionistTopicMappings with inclusive creation-date bounds;
        /// the topic-deleted rule again applies only when a topic id is supplied.
        /// </summary>
        public IPagedList<OnlineNutritionistTopicMapping> GetAllOnlineNutritionistTopicMappings(DateTime? createdFromUtc = null,
            DateTime? createdToUtc = null, int onlineNutritionistId = 0, int nutritionistTopicId = 0,
            int enabled = 0, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            var query = _onlineNutritionistTopicMappingRepository.Table;

            if (createdFromUtc.HasValue)
                query = query.Where(c => createdFromUtc.Value <= c.CreatedOnUtc);

            if (createdToUtc.HasValue)
                query = query.Where(c => createdToUtc.Value >= c.CreatedOnUtc);

            if (onlineNutritionistId > 0)
                query = query.Where(c => c.OnlineNutritionistId == onlineNutritionistId);

            if (nutritionistTopicId > 0)
                query = query.Where(c => c.OnlineNutritionistTopicId == nutritionistTopicId && c.OnlineNutritionistTopic.Deleted == false);

            if (enabled == 2)
                query = query.Where(c => c.Enabled == false);
            else if (enabled == 1)
                query = query.Where(c => c.Enabled == true);

            query = query.OrderByDescending(c => c.CreatedOnUtc);
            return new PagedList<OnlineNutritionistTopicMapping>(query, pageIndex, pageSize);
        }


        #region onlineNutritionistSessionMapping Map

        /// <summary>
        /// Inserts a onlineNutritionistSessionMapping
        /// </summary>
        /// <param name="onlineNutritionistSessionMapping">onlineNutritionistSessionMapping</param>
        public void InsertOnlineNutritionistSessionMapping(OnlineNutritionistSessionMapping onlineNutritionistSessionMapping)
        {
            if (onlineNutritionistSessionMapping == null)
                throw new ArgumentNullException("onlineNutritionistSessionMapping");

            _onlineNutritionistSessionMappingRepository.Insert(onlineNutritionistSessionMapping);
            //event notification
            _eventPublisher.EntityInserted(onlineNutritionistSessionMapping);
        }

        /// <summary>
        /// Deletes  a onlineNutritionistSessionMapping
        /// </summary>
        /// <param name="onlineNutritionistSessionMapping">onlineNutritionistSessionMapping</param> 
        public void DeleteOnlineNutritionistSessionMapping(OnlineNutritionistSessionMapping onlineNutritionistSessionMapping)
        {
            if (onlineNutritionistSessionMapping == null)
                throw new ArgumentNullException("onlineNutritionistSessionMapping");

            // Hard delete with EntityDeleted, as for topic mappings.
            _onlineNutritionistSessionMappingRepository.Delete(onlineNutritionistSessionMapping);

            //event notification
            _eventPublisher.EntityDeleted(onlineNutritionistSessionMapping);
        }

        public IList<OnlineNutritionistSessionMapping> GetOnlineNutritionistSessionMappingsByNutritionistId(int onlineNutritionistId)
        {
            if (onlineNutritionistId == 0)
                return new List<OnlineNutritionistSessionMapping>();

            // All four conditions must hold: the mapping belongs to the nutritionist, the mapping
            // is enabled, and its session type is neither deleted nor disabled. Switching off a
            // session type therefore hides it for every nutritionist without touching their
            // mappings.
            var query = _onlineNutritionistSessionMappingRepository.Table.Where(c => c.OnlineNutritionistId == onlineNutritionistId)
                .Where(c => c.Enabled == true)
                .Where(c => c.OnlineNutritionistSessionType.Deleted == false)
                .Where(c => c.OnlineNutritionistSessionType.Enabled == true);

            return query.OrderByDescending(c => c.CreatedOnUtc).ToList();
        }

        /// <summary>
        /// Single-course overload: eager-loads SessionType and TreatmentCourse so callers can read
        /// them from the returned rows; an id of 0 returns an empty list.
        /// </summary>
        public List<TreatmentCourseSessionType> GetTreatmentCourseSessionTypeMaps(int treatmentCourseId)
        {
            if (treatmentCourseId == 0)
                return new List<TreatmentCourseSessionType>();

            var query = _treatmentCourseSessionTypesRepository.Table
                .Include(x => x.SessionType)
                .Include(x => x.TreatmentCourse)
                .Where(x => x.TreatmentCourseId == treatmentCourseId);

            return query.ToList();
        }

        /// <summary>
        /// Multi-course overload: no Include, so navigation properties are not eager-loaded; null
        /// or empty input returns an empty list.
        /// </summary>
        public List<TreatmentCourseSessionType> GetTreatmentCourseSessionTypeMaps(IEnumerable<int> treatmentCourseIds)
        {
            if (treatmentCourseIds == null || !treatmentCourseIds.Any())
                return new List<TreatmentCourseSessionType>();

            var query = _treatmentCourseSessionTypesRepository.Table
              .Where(x => treatmentCourseIds.Contains(x.TreatmentCourseId));

            return query.ToList();
        }

        #endregion

        #region Nutritionist

        /// <summary>
        /// Inserts a onlineNutritionist
        /// </summary>
        /// <param name="nutritionist">onlineNutritionist</param>
        public void InsertOnlineNutritionist(OnlineNutritionist nutritionist)
        {
            if (nutritionist == null)
                throw new ArgumentNullException("nutritionist");

            _onlineNutritionistRepository.Insert(nutritionist);

            //event notification
            _eventPublisher.EntityInserted(nutritionist);
        }

        /// <summary>
        /// Updates the onlineNutritionist
        /// </summary>
        /// <param name="nutritionist">onlineNutritionist</param>
        public void UpdateOnlineNutritionist(OnlineNutritionist nutritionist)
        {
            if (nutritionist == null)
                throw new ArgumentNullException("nutritionist");

            _onlineNutritionistRepository.Update(nutritionist);

            //event notification
            _eventPublisher.EntityUpdated(nutritionist);
        }

        /// <summary>
        /// Deletes a  onlineNutritionist
        /// </summary>
        /// <param name="nutritionist">onlineNutritionist</param>       
        public void DeleteOnlineNutritionist(OnlineNutritionist nutritionist)
        {
            if (nutritionist == null)
                throw new ArgumentNullException("nutritionist");

            // Nutritionists are removed with a hard Delete and EntityDeleted, unlike the
            // soft-deleted topics, session types and show-by options above.
            _onlineNutritionistRepository.Delete(nutritionist);

            //event notification
            _eventPublisher.EntityDeleted(nutritionist);
        }

        public OnlineNutritionist GetOnlineNutritionistById(int nutritionistId)
        {
            if (nutritionistId == 0)
                return null;

            // Eager-loads ProfessionalTitle and the location mappings in the same query; 0 returns
            // null before any query.
            var result = _onlineNutritionistRepository.Table
                .Include(x => x.ProfessionalTitle)
                .Include(x => x.OnlineNutritionistLocationMapping)
                .Where(x => x.Id == nutritionistId).FirstOrDefault();

            return result;
        }

        public OnlineNutritionist GetOnlineNutritionistByAvailabilitiesExternalId(int availabilitiesExternalId)
        {
            if (availabilitiesExternalId == 0)
                return null;

            // Looks up by AvailabilitiesExternalId with ProfessionalTitle loaded; 0 returns null.
            return _onlineNutritionistRepository.Table
                .Include(x => x.ProfessionalTitle)
                .Where(x => x.AvailabilitiesExternalId == availabilitiesExternalId).FirstOrDefault();
        }


        /// <summary>
        /// Gets a onlineNutritionists
        /// </summary>
        /// <param name="specialistsIds">onlineNutritionists ids</param>
        /// <returns>onlineNutritionits</returns>
        public IList<OnlineNutritionist> GetOnlineNutritionistsByIds(int[] specialistsIds)
        {
            // Becomes an SQL IN filter; ids with no matching nutritionist are left out and no
            // order is applied.
            return _onlineNutritionistRepository.Table.Where(x => specialistsIds.Contains(x.Id)).ToList();
        }

        public OnlineNutritionist GetOnlineNutritionistByCustomerId(int customerId)
        {
            if (customerId == 0)
                return null;

            // Finds the nutritionist record tied to a customer account, with ProfessionalTitle
            // loaded; 0 returns null.
            return _onlineNutritionistRepository.Table.Include(x => x.ProfessionalTitle).Where(c => c.CustomerId == customerId).FirstOrDefault();
        }

        public OnlineNutritionist GetOnlineNutritionistByEmail(string nutritionistEmail)
        {
            if (string.IsNullOrEmpty(nutritionistEmail))
                return null;

            // Exact match on the linked customer's Email; an empty or null email returns null
            // without querying.
            return _onlineNutritionistRepository.Table.Where(c => c.Customer.Email == nutritionistEmail).FirstOrDefault();
        }

        public List<Tuple<string, string>> GetOnlineNutritionistNamesAndEmails(string name = null)
        {
            List<Tuple<string, string>> result = new List<Tuple<string, string>>();
            var query = _onlineNutritionistRepository.Table;

            // The name is matched against FirstName and LastName joined by one space, so "Ann Lee"
            // matches but "Lee Ann" does not.
            if (!string.IsNullOrWhiteSpace(name))
                query = query.Where(c => (c.FirstName + " " + c.LastName).Contains(name));


            // Name and email are projected and sorted by full name in SQL; AsEnumerable then
            // switches to memory so the Tuple constructor runs on loaded rows instead of being
            // translated to SQL.
            result = query.Select(c => new { FullName = c.FirstName + " " + c.LastName, Email = c.Customer.Email })
                .OrderBy(c => c.FullName)
                .AsEnumerable()
                .Select(c => new Tuple<string, string>(c.FullName, c.Email)).ToList();


            return result;
        }

        public virtual List<OnlineNutritionist> GetAllDoctorsByName(string term)
        {
            // Case-insensitive substring search on FullName among active nutritionists only.
            return _onlineNutritionistRepository.Table.Where(x => x.Active == true && x.FullName.ToLower().Contains(term.ToLower())).ToList();
        }

        public int CountActiveOnlineNutritionists()
        {
            // Counts Active nutritionists in the database, hidden ones included.
            return _onlineNutritionistRepository.Table.Count(x => x.Active);
        }

        /// <summary>
        /// Gets all online nutritionists
        /// </summary>
        /// <param name="active"></param>
        /// <param name="filterId"></param>
        /// <param name="topicId"></param>
        /// <param name="sessionTypeId"></param>
        /// <param name="locationId"></param>
        /// <param name="languageId"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="specialistName"></param>
        /// <param name="longitude"></param>
        /// <param name="latitude"></param>
        /// <param name="condition"></param>
        /// <returns>Nutritionists</returns>
        public IPagedList<OnlineNutritionist> GetOnlineNutritionists(int active = 0, int filterId = 0, int topicId = 0,
             int sessionTypeId = 0, int locationId = 0, int languageId = 0,
            int pageIndex = 0, int pageSize = int.MaxValue, string specialistName = null,
            decimal? longitude = null, decimal? latitude = null,
            string condition = null, List<int> doctorIds = null, bool visibleOnlyForImpersonatedUsers = false)
        {
            // ProfessionalTitle, location mappings and language mappings are eager-loaded because
            // the query is materialized below, either by the page or by the in-memory condition
            // search.
            var query = _onlineNutritionistRepository.Table
                .Include(x => x.ProfessionalTitle)
                .Include(x => x.OnlineNutritionistLocationMapping)
                .Include(x => x.OnlineNutritionistLanguageMapping);

            // An explicit id list narrows the search first; null or empty means no id restriction.
            if (doctorIds != null && doctorIds.Any())
            {
                query = query.Where(c => doctorIds.Contains(c.Id));
            }

            // The active code is 0 for any, 1 for active only and 2 for inactive only.
            if (active == 2)
                query = query.Where(c => c.Active == false);
            else if (active == 1)
                query = query.Where(c => c.Active == true);

            if (topicId > 0)
            {
                // Only enabled mappings count, so a nutritionist whose link to the topic is
                // disabled drops out of the result.
                query = query.Where(c => c.OnlineNutritionistTopicMappings.Any(x => x.OnlineNutritionistTopicId == topicId && x.Enabled));
            }

            if (sessionTypeId > 0)
            {
                query = query.Where(c => c.OnlineNutritionistSessionMappings.Any(x => x.OnlineNutritionistSessionTypeId == sessionTypeId && x.Enabled));
            }

            if (locationId > 0)
            {
                // Location and language filters check only that a mapping row exists; those rows
                // have no enabled flag to consider.
                query = query.Where(l => l.OnlineNutritionistLocationMapping.Any(x => x.LocationId == locationId));
            }

            if (languageId > 0)
            {
                query = query.Where(lang => lang.OnlineNutritionistLanguageMapping.Any(x => x.LanguageId == languageId));
            }

            if (!string.IsNullOrEmpty(specialistName))
                query = query.Where(c => (c.FirstName + " " + c.LastName).Contains(specialistName));

            // Hidden nutritionists are excluded unless visibleOnlyForImpersonatedUsers is true, in
            // which case hidden and visible ones are both returned.
            if (!visibleOnlyForImpersonatedUsers)
                query = query.Where(c => c.IsHidden == false);


            // The show-by option decides the sort through its SystemName; filterId 0 or an unknown
            // id falls back to sorting by first and last name. The option's Deleted and Enabled
            // flags are not checked, so any stored option applies its sort.
            var filterBy = GetOnlineNutritionistShowByById(filterId);
            if (filterId != 0 && filterBy != null)
            {
                if (filterBy.SystemName == "CostHighToLow")
                {
                    query = query.OrderByDescending(c => c.StartingFrom);
                }
                else if (filterBy.SystemName == "CostLowToHigh")
                {
                    query = query.OrderBy(c => c.StartingFrom);
                }
                else if (filterBy.SystemName == "ExperienceHighToLow")
                {
                    query = query.OrderByDescending(c => c.Experience);
                }
                else if (filterBy.SystemName == "ExperienceLowToHigh")
                {
                    query = query.OrderBy(c => c.Experience);
                }
                else if (filterBy.SystemName == "DistanceLowToHigh" && longitude != null && latitude != null)
                {
                    // Distance sorting needs both coordinates; without them DistanceLowToHigh
                    // falls through to the name order in the else branch. The decimals are cast to
                    // double for DistanceComparer, which returns the reordered query.
                    var distanceComparer = new DistanceComparer<OnlineNutritionist>((double)longitude, (double)latitude);
                    query = distanceComparer.SortByDistance(query);
                }
                else
                {
                    // Any other SystemName, including unrecognised ones, sorts by full name.
                    query = query.OrderBy(c => c.FirstName + " " + c.LastName);
                }
            }
            else
            {
                query = query.OrderBy(c => c.FirstName + " " + c.LastName);
            }

            if (!string.IsNullOrWhiteSpace(condition))
            {
                // The free-text condition search runs only for 3 to 50 characters after trimming;
                // shorter or longer text is ignored and the query above is returned unchanged.
                // Example: "  Weight Loss " trims to 11 characters and splits into "weight" and
                // "loss".
                if (condition.Trim().Length > 2 && condition.Trim().Length <= 50)
                {
                    // Splitting on single spaces leaves empty entries where spaces repeat; an
                    // empty entry is contained in every string, so it never rules a candidate out.
                    var conditionWords = condition.Trim().ToLower().Split(' ');

                    if (conditionWords.Length != 0)
                    {
                        // From here the search runs in memory: the filtered, sorted query is
                        // loaded so localized texts, which GetLocalized resolves per entity, can
                        // be compared.
                        var queryEntities = query.ToList();

                        // Loads the active treatment courses of all candidates in one query.
                        var treatmentCourses = GetAllActiveOnlineNutritionistTreatmentCoursesByOnlineNutritionistIds(queryEntities.Select(x => x.Id).ToList());

                        List<OnlineNutritionist> queryByTreatmentCourses = new List<OnlineNutritionist>();

                        foreach (var item in treatmentCourses)
                        {
                            string treatmentTitle = item.GetLocalized(x => x.Title) ?? string.Empty;
                            string treatmentDescription = item.GetLocalized(x => x.Description) ?? string.Empty;

                            // A course matches when every word appears in its localized title or
                            // description, each word checked on its own. Example: title "Weight
                            // management" and description "loss plans" match "weight loss" because
                            // "weight" is in the title and "loss" in the description.
                            if (conditionWords.All(elem => treatmentTitle.ToLower().Contains(elem) || treatmentDescription.ToLower().Contains(elem)))
                            {
                                // The nutritionist comes from the course's topic mapping, so a
                                // candidate with several matching courses is added once per course
                                // until the Union below.
                                queryByTreatmentCourses.Add(item.OnlineNutritionistTopicMapping.OnlineNutritionist);
                            }
                        }

                        List<OnlineNutritionist> queryByAbout = new List<OnlineNutritionist>();

                        foreach (var item in queryEntities)
                        {
                            string about = item.GetLocalized(x => x.About) ?? string.Empty;
                            string smallDescription = item.GetLocalized(x => x.SmallDescription) ?? string.Empty;

                            // Nutritionists with neither About nor SmallDescription text are
                            // skipped; otherwise every word must appear, lowercased, in one of the
                            // two.
                            if (!string.IsNullOrWhiteSpace(about) || !string.IsNullOrWhiteSpace(smallDescription))
                            {
                                if (conditionWords.All(elem => about.ToLower().Contains(elem) || smallDescription.ToLower().Contains(elem)))
                                {
                                    queryByAbout.Add(item);
                                }
                            }
                        }

                        var query1 = queryEntities.Select(x => x.OnlineNutritionistTopicMappings);

                        var queryByTopicName = new List<OnlineNutritionistTopicMapping>();

                        var queryByTopicNameResult = new List<OnlineNutritionist>();

                        foreach (var topicMappings in query1)
                        {
                            // Only enabled mappings to topics that are not deleted take part in
                            // the topic-name match.
                            queryByTopicName.AddRange(topicMappings.Where(m => m.Enabled && (m.OnlineNutritionistTopic.Deleted == false)));
                        }

                        foreach (var topicMapping in queryByTopicName)
                        {
                            // Here every word must appear in the single localized topic name.
                            // Example: "sports nutrition" matches a topic named Sports Nutrition
                            // but not one named Sports.
                            if (conditionWords.All(elem => topicMapping.OnlineNutritionistTopic.GetLocalized(x => x.Name).ToLower().Contains(elem)))
                            {
                                queryByTopicNameResult.Add(topicMapping.OnlineNutritionist);
                            }
                        }

                        // The three match sets are combined with Union, which drops duplicates by
                        // the entity type's equality. The sort chosen above is not reapplied, so
                        // results keep the order in which they were found: course matches, then
                        // About matches, then topic matches. Every set is drawn from the loaded
                        // candidates, so the earlier filters still hold.
                        query = queryByTreatmentCourses.Union(queryByAbout).Union(queryByTopicNameResult).AsQueryable();
                    }
                }
            }
            // PagedList receives either the database query or, after a condition search, an
            // in-memory sequence.
            return new PagedList<OnlineNutritionist>(query, pageIndex, pageSize);
        }

        /// <summary>
        /// Gets online nutritionists list for sharing patient
        /// </summary>       
        /// <param name="currentDoctorId">Current online nutritionist id</param>
        /// <param name="customerId">Customer id</param>
        /// <returns></returns>
        public List<OnlineNutritionist> GetDoctorsForSharingPatient(int currentDoctorId, int customerId)
        {
            // A share counts as current when its start is at or before now and its end at or after
            // now, both in UTC.
            var today = DateTime.UtcNow;
            List<int> alreadySharedWithDoctors = new List<int>();

            // Collects the nutritionists this doctor currently shares the patient with; expired or
            // future shares don't block sharing again.
            alreadySharedWithDoctors = _sharedPatientRepository.Table
                .Where(x => x.ShareStartDate <= today && x.ShareEndDate >= today && x.SharingPractitionerId == currentDoctorId
                && x.SharedPatientId == customerId).Select(x => x.SharedToPractitionerId).ToList();

            // Candidates are every active nutritionist except the current one and those already
            // holding a current share, sorted by first name; the exclusion list is sent to SQL as
            // a NOT IN filter.
            return _onlineNutritionistRepository.Table.Where(x => x.Id != currentDoctorId && !alreadySharedWithDoctors.Contains(x.Id) && x.Active).OrderBy(x => x.FirstName).ToList();
        }

        /// <summary>
        /// Inserts shared patient
        /// </summary>
        /// <param name="sharedPatient">Shared patient</param>
        public void InsertSharedPatient(SharedPatient sharedPatient)
        {
            if (sharedPatient == null)
                throw new ArgumentNullException("sharedPatient");

            _sharedPatientRepository.Insert(sharedPatient);

            //event notification
            _eventPublisher.EntityInserted(sharedPatient);
        }

        /// <summary>
        /// Gets shared patients by doctor id
        /// </summary>       
        /// <param name="onlineNutritionistId">Online nutritionist id</param>
        /// <returns></returns>
        public List<SharedPatient> GetSharedPatientsByOnlineNutritionistId(int onlineNutritionistId)
        {
            // An id of 0 returns null, not an empty list.
            if (onlineNutritionistId == 0)
                return null;
            DateTime currentDate = DateTime.UtcNow;
            // Only shares in force now are returned, unlike
            // GetSharedPatientsBySharingOnlineNutritionistId, which ignores the date window.
            return _sharedPatientRepository.Table.Where(x => x.SharedToPractitionerId == onlineNutritionistId && x.ShareStartDate <= currentDate && x.ShareEndDate >= currentDate).ToList();
        }

        /// <summary>
        /// Gets shared patients by online nutritionist id
        /// </summary>       
        /// <param name="onlineNutritionistId">Online nutritionist id</param>
        /// <returns></returns>
        public List<SharedPatient> GetSharedPatientsBySharingOnlineNutritionistId(int onlineNutritionistId)
        {
            if (onlineNutritionistId == 0)
                return null;

            // Returns every share the nutritionist has made, past and future included; 0 returns
            // null.
            return _sharedPatientRepository.Table.Where(x => x.SharingPractitionerId == onlineNutritionistId).ToList();
        }

        /// <summary>
        /// Gets online nutritionists customer ids
        /// </summary>        
        /// <returns>Customer ids</returns>
        public List<int> GetOnlineNutritionistsCustomerIds()
        {
            // One customer id per nutritionist, read through the Customer navigation.
            return _onlineNutritionistRepository.Table.Select(x => x.Customer.Id).ToList();
        }

        /// <summary>
        /// Gets all online nutritionists
        /// </summary>
        /// <param name="createdFromUtc">Log item creation from; null to load all</param>
        /// <param name="createdToUtc">Log item creation to; null to load all</param>
        /// <param name="firstName">First name</param>
        /// <param name="lastName">Last name</param>
        /// <param name="email">Email</param>
        /// <param name="countryId">Country</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>List Items</returns>
        public IPagedList<OnlineNutritionist> GetAllOnlineNutritionists(DateTime? createdFromUtc = null,
             DateTime? createdToUtc = null, string firstName = null, string lastName = null,
            string email = null, string company = null, int countryId = 0, int active = 0,
            List<int> topicIds = null, List<int> sessionIds = null, int pageIndex = 0,
            int pageSize = int.MaxValue)
        {
            // Admin search: all filters are optional and combined with AND, and name, company and
            // email use substring matching.
            var query = _onlineNutritionistRepository.Table;

            if (createdFromUtc.HasValue)
                query = query.Where(c => createdFromUtc.Value <= c.CreatedOnUtc);

            if (createdToUtc.HasValue)
                query = query.Where(c => createdToUtc.Value >= c.CreatedOnUtc);

            if (!string.IsNullOrEmpty(firstName))
                query = query.Where(c => c.FirstName.Contains(firstName));

            if (!string.IsNullOrEmpty(lastName))
                query = query.Where(c => c.LastName.Contains(lastName));

            // Nutritionists without a company are excluded as soon as a company filter is given.
            if (!string.IsNullOrEmpty(company))
                query = query.Where(c => c.Company != null && c.Company.Name.Contains(company));

            if (!string.IsNullOrEmpty(email))
                query = query.Where(c => c.Customer.Email.Contains(email));

            // Any one of the given topic ids is enough, but only through an enabled mapping; the
            // session id filter below follows the same rule.
            if (topicIds != null && topicIds.Any())
                query = query.Where(c => c.OnlineNutritionistTopicMappings.Any(x => topicIds.Contains(x.OnlineNutritionistTopicId) && x.Enabled == true));

            if (sessionIds != null && sessionIds.Any())
                query = query.Where(c => c.OnlineNutritionistSessionMappings.Any(x => sessionIds.Contains(x.OnlineNutritionistSessionTypeId) && x.Enabled == true));

            if (active == 2)
                query = query.Where(c => c.Active == false);
            else if (active == 1)
                query = query.Where(c => c.Active == true);

            // The country is a customer attribute read with GetAttribute, so the filtered query is
            // loaded and filtered in memory; from here ordering and paging run over the loaded
            // list.
            if (countryId > 0)
                query = query.ToList().Where(c => c.Customer.GetAttribute<int>(SystemCustomerAttributeNames.CountryId) == countryId).ToList().AsQueryable();

            // Newest nutritionists first before paging.
            query = query.OrderByDescending(c => c.CreatedOnUtc);
            return new PagedList<OnlineNutritionist>(query, pageIndex, pageSize);
        }

        /// <summary>
        /// Gets list of all online nutritionists
        /// </summary>
        /// <returns>List of all nutritionists</returns>
        public IQueryable<OnlineNutritionist> GetAllOnlineNutritionists()
        {
            // Returns a deferred, untracked query with active nutritionists first, then by first
            // name; entities read through it are not tracked by the context.
            return _onlineNutritionistRepository.Table.OrderByDescending(x => x.Active).ThenBy(x => x.FirstName).AsNoTracking();
        }
        #endregion

        #region Specialty - Professional title

        /// <summary>
        /// Gets professional titles
        /// </summary>
        /// <param name="active">Active</param>
        /// <returns>professional titles</returns>
        public IPagedList<ProfessionalTitle> GetProfessionalTitles(bool? active = null, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            // A null active flag returns all titles; ordering by Id gives paging a fixed order.
            var query = _professionalTitlesRepository.Table;

            if (active.HasValue)
                query = query.Where(x => x.Active == active);

            query = query.OrderBy(x => x.Id);

            return new PagedList<ProfessionalTitle>(query, pageIndex, pageSize);
        }

        /// <summary>
        /// Inserts a professional title
        /// </summary>
        /// <param name="professionalTitle">Professional title</param>
        public void InsertProfessionalTitle(ProfessionalTitle professionalTitle)
        {
            if (professionalTitle == null)
                throw new ArgumentNullException("professionalTitle");

            _professionalTitlesRepository.Insert(professionalTitle);

            //event notification
            _eventPublisher.EntityInserted(professionalTitle);
        }

        /// <summary>
        /// Updates the professional title
        /// </summary>
        /// <param name="professionalTitle">Professional title</param>
        public void UpdateProfessionalTitle(ProfessionalTitle professionalTitle)
        {
            if (professionalTitle == null)
                throw new ArgumentNullException("professionalTitle");

            _professionalTitlesRepository.Update(professionalTitle);

            //event notification
            _eventPublisher.EntityUpdated(professionalTitle);
        }

        public ProfessionalTitle GetProfessionalTitleById(int id)
        {
            // No guard for 0; the id is passed straight to the repository's GetById.
            return _professionalTitlesRepository.GetById(id);
        }
        #endregion

        #region Locations
        /// <summary>
        /// Gets locations
        /// </summary>
        /// <param name="enabled">Active</param>
        /// <returns>locations</returns>
        public IPagedList<Location> GetLocations(bool? enabled = null, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            // Same shape as GetProfessionalTitles, filtering on Enabled and ordering by Id.
            var query = _locationsRepository.Table;

            if (enabled.HasValue)
                query = query.Where(x => x.Enabled == enabled);

            query = query.OrderBy(x => x.Id);

            return new PagedList<Location>(query, pageIndex, pageSize);
        }

        public IQueryable<OnlineNutritionist> GetOnlineNutritionistsByLocationId(int locationId)
        {
            // Deferred query of the nutritionists linked to a location through
            // OnlineNutritionistLocation rows, active ones first and then by first name; nothing
            // runs until the caller enumerates it.
            var query = _onlineNutritionistLocationsRepository.Table.Include(x => x.OnlineNutritionist)
                .Where(x => x.LocationId == locationId)
                .Select(x => x.OnlineNutritionist)
                .OrderByDescending(x => x.Active)
                .ThenBy(x => x.FirstName);

            return query;
        }

        public IList<Location> GetAllLocationsByOnlineNutritionistId(int onlineNutritonistId)
        {
            // Locations of one nutritionist, enabled locations first.
            var query = _onlineNutritionistLocationsRepository.Table.Include(y => y.Location)
                .Where(x => x.OnlineNutritionistId == onlineNutritonistId)
                .Select(x => x.Location)
                .OrderByDescending(x => x.Enabled);

            return query.ToList();
        }

        /// <summary>
        /// Inserts a location
        /// </summary>
        /// <param name="location">Location</param>
        public void InsertLocation(Location location)
        {
            if (location == null)
                throw new ArgumentNullException("location");

            _locationsRepository.Insert(location);

            //event notification
            _eventPublisher.EntityInserted(location);
        }

        /// <summary>
        /// Updates the location
        /// </summary>
        /// <param name="location">Location</param>
        public void UpdateLocation(Location location)
        {
            if (location == null)
                throw new ArgumentNullException("location");

            _locationsRepository.Update(location);

            //event notification
            _eventPublisher.EntityUpdated(location);
        }

        /// <summary>
        /// True when at least one location row exists, enabled or not.
        /// </summary>
        public bool IsAnyLocationAvailable()
        {
            return _locationsRepository.Table.Any();
        }

        public List<string> CheckIfDoctorsHaveServicesInLocation(int locationId, List<int> doctorsIds)
        {
            List<string> result = new List<string>();

            // Starts from the treatment-course-to-location links for the location, loading each
            // course's topic mapping with them.
            var query = _treatmentCourseLocationsRepository.Table.Include(x => x.TreatmentCourse.OnlineNutritionistTopicMapping)
                .Where(x => x.LocationId == locationId);

            if (query.Any())
            {
                // The rows are loaded and filtered in memory against doctorsIds; names are
                // de-duplicated, so a doctor with several courses at the location appears once. A
                // location with no links yields an empty list.
                result = query.ToList().Where(x => doctorsIds.Contains(x.TreatmentCourse.OnlineNutritionistTopicMapping.OnlineNutritionistId))
                    .Select(x => x.TreatmentCourse.OnlineNutritionistTopicMapping.OnlineNutritionist.FullName).Distinct().ToList();
            }

            return result;
        }

        public List<string> CheckIfDoctorsHaveOnlyOneActiveConsultationMedicalService(int locationId, List<int> doctorsIds)
        {
            List<string> result = new List<string>();
            // The face-to-face session type is found by name through the substring lookup; its Id
            // is what each course's session types are compared against.
            var faceToFaceSessionTypeDb = GetOnlineNutritionistSessionTypeByName(ConsultationType.FaceToFace.ToString());

            foreach (var docId in doctorsIds)
            {
                // Loads the doctor's courses under enabled mappings to non-deleted topics, active
                // and inactive alike, ordered by DisplayOrder.
                var treatmentCourses = GetAllOnlineNutritionistTreatmentCoursesByOnlineNutritionistId(docId);

                var isSingleFaceToFaceLocationMedicalService = false;
                if (treatmentCourses.Any())
                {
                    // Among active consultation courses, the doctor qualifies when every course
                    // uses only the face-to-face session type and only this location. All over an
                    // empty set is true, so a doctor with courses but no active consultation
                    // course also qualifies, while a doctor with no courses does not. Example: one
                    // active consultation course, face-to-face at location 5, checked for location
                    // 5, qualifies; adding location 6 to that course does not.
                    isSingleFaceToFaceLocationMedicalService =
                        treatmentCourses
                            .Where(x => x.Active && x.MedicalServiceTypeId.GetValueOrDefault() == (int)MedicalServiceTypeEnum.Consultation)
                            .All(x => x.TreatmentCourseSessionTypes.All(y => y.SessionTypeId == faceToFaceSessionTypeDb.Id)
                            && x.TreatmentCourseLocations.All(y => y.LocationId == locationId));
                }

                if (isSingleFaceToFaceLocationMedicalService)
                {
                    // The name is read from the first course in DisplayOrder; the null-conditional
                    // chain yields null if any link along it is missing.
                    result.Add(treatmentCourses.FirstOrDefault()?.OnlineNutritionistTopicMapping?.OnlineNutritionist?.FullName);
                }
            }

            return result;
        }

        public Location GetLocationById(int id)
        {
            // Eager-loads the location's nutritionist links with it.
            var result = _locationsRepository.Table
                .Include(x => x.OnlineNutritionistLocations)
                .Where(x => x.Id == id).FirstOrDefault();

            return result;
        }

        public Location GetLocationByExternalId(int externalId)
        {
            // First location with this ExternalId, or null; there is no guard for 0.
            return _locationsRepository.Table.Where(x => x.ExternalId == externalId).FirstOrDefault();
        }

        public List<int> GetLocationsIdsByDoctorId(int doctorId)
        {
            if (doctorId == 0)
                return new List<int>();

            // Projects the location ids of a doctor's location links; 0 returns an empty list.
            var query = _onlineNutritionistLocationsRepository.Table.Where(x => x.OnlineNutritionistId == doctorId);

            return query.Select(x => x.LocationId).ToList();
        }

        public List<Location> GetTreatmentCourseLocations(int treatmentCourseId)
        {
            if (treatmentCourseId == 0)
                return new List<Location>();

            var query = _treatmentCourseLocationsRepository.Table.Where(x => x.TreatmentCourseId == treatmentCourseId);

            // Projects the Location of each link for the course in SQL; 0 returns an empty list.
            return query.Select(x => x.Location).ToList();
        }

        #endregion



        #region Documents

        /// <summary>
        /// Passes the id straight to GetById with no guard for 0.
        /// </summary>
        public OnlineNutritionistDocument GetDocumentById(int id) => _onlineNutritionistDocumentRepository.GetById(id);

        /// <summary>
        /// First document with this DownloadId, or null.
        /// </summary>
        public OnlineNutritionistDocument GetDocumentByDownloadId(int downloadId) =>
            _onlineNutritionistDocumentRepository.Table.FirstOrDefault(x => x.DownloadId == downloadId);

        /// <summary>
        /// Insert document
        /// </summary>
        /// <param name="file"></param>
        public void InsertOnlineNutritionistDocument(OnlineNutritionistDocument file)
        {
            if (file == null)
                throw new ArgumentNullException("file");

            _onlineNutritionistDocumentRepository.Insert(file);

            //event notification
            _eventPublisher.EntityInserted(file);
        }

        /// <summary>
        /// Update document
        /// </summary>
        /// <param name="file"></param>
        public void UpdateOnlineNutritionistDocument(OnlineNutritionistDocument file)
        {
            if (file == null)
                throw new ArgumentNullException("file");

            _onlineNutritionistDocumentRepository.Update(file);

            //event notification
            _eventPublisher.EntityDeleted(file);
        }

        /// <summary>
        /// Gets documents for customer
        /// </summary>
        /// <param name="customerId">Customer id</param>
        /// <returns>Documents</returns>
        public List<OnlineNutritionistDocument> GetOnlineNutritionistDocumentByCustomerId(int? customerId)
        {
            // The customer's documents that the customer has not deleted (DeletedByCustomerId
            // unset), newest first.
            var query = _onlineNutritionistDocumentRepository.Table
               .Where(x => x.CustomerId == customerId && x.DeletedByCustomerId == null)
               .OrderByDescending(x => x.CreatedOnUtc);

            return query.ToList();
        }

        /// <summary>
        /// Gets documents uploaded by customer
        /// </summary>
        /// <param name="uploadedByCustomerId">Customer id</param>
        /// <returns>Documents</returns>
        public IPagedList<OnlineNutritionistDocument> GetOnlineNutritionistDocumentsUploadedBy(int uploadedByCustomerId, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            // Documents by uploader regardless of DeletedByCustomerId, newest first and paged.
            var query = _onlineNutritionistDocumentRepository.Table
               .Where(x => x.UploadedById == uploadedByCustomerId)
               .OrderByDescending(x => x.CreatedOnUtc);

            return new PagedList<OnlineNutritionistDocument>(query, pageIndex, pageSize);
        }
        #endregion






        #region Treatment course

        /// <summary>
        /// Inserts a treatment course
        /// </summary>
        /// <param name="onlineNutritionistTreatmentCourse">Online nutritionist treatment course</param>
        public void InsertOnlineNutritionistTreatmentCourse(OnlineNutritionistTreatmentCourse onlineNutritionistTreatmentCourse)
        {
            if (onlineNutritionistTreatmentCourse == null)
                throw new ArgumentNullException("onlineNutritionistTreatmentCourse");

            // Treatment course writes go straight to the repository; unlike most other writes in
            // this class, they publish no entity event.
            _onlineNutritionistTreatmentCourseRepository.Insert(onlineNutritionistTreatmentCourse);
        }

        /// <summary>
        /// Updates the online nutritionist treatment course
        /// </summary>
        /// <param name="onlineNutritionistTreatmentCourse">Online nutritionist treatment course</param>
        public void UpdateOnlineNutritionistTreatmentCourse(OnlineNutritionistTreatmentCourse onlineNutritionistTreatmentCourse)
        {
            if (onlineNutritionistTreatmentCourse == null)
                throw new ArgumentNullException("onlineNutritionistTreatmentCourse");

            _onlineNutritionistTreatmentCourseRepository.Update(onlineNutritionistTreatmentCourse);
        }

        /// <summary>
        /// Deletes an online nutritionist treatment course
        /// </summary>
        /// <param name="onlineNutritionistTreatmentCourse">Online nutritionist treatment course</param>       
        public void DeleteOnlineNutritionistTreatmentCourse(OnlineNutritionistTreatmentCourse onlineNutritionistTreatmentCourse)
        {
            if (onlineNutritionistTreatmentCourse == null)
                throw new ArgumentNullException("onlineNutritionistTreatmentCourse");

            // Hard delete, also without an event.
            _onlineNutritionistTreatmentCourseRepository.Delete(onlineNutritionistTreatmentCourse);
        }

        /// <summary>
        /// Gets an online nutritionist treatment course
        /// </summary>
        /// <param name="id">Online nutritionist treatment course idenifier</param>
        /// <returns>Online nutritionist treatment course</returns>
        public OnlineNutritionistTreatmentCourse GetOnlineNutritionistTreatmentCourseById(int id)
        {
            if (id == 0)
                return null;

            // Eager-loads the course's locations and session types; 0 returns null.
            var query = _onlineNutritionistTreatmentCourseRepository.Table
                .Include(x => x.TreatmentCourseLocations)
                .Include(x => x.TreatmentCourseSessionTypes)
                .Where(x => x.Id == id);

            return query.FirstOrDefault();
        }

        /// <summary>
        /// Gets an online nutritionist treatment course
        /// </summary>
        /// <param name="externalId">Online nutritionist treatment course external id</param>
        /// <param name="topicMappingId">Online nutritionist treatment course onlineNutritionistTopicMappingId</param>
        /// <returns>Online nutritionist treatment course</returns>
        public OnlineNutritionistTreatmentCourse GetOnlineNutritionistTreatmentCourseByExternalIdAndTopicMappingId(int externalId, int topicMappingId)
        {
            if (externalId == 0)
                return null;

            // The course must match both the ExternalId and the given topic mapping; an externalId
            // of 0 returns null.
            var query = _onlineNutritionistTreatmentCourseRepository.Table
                .Where(x => x.ExternalId == externalId && x.OnlineNutritionistTopicMappingId == topicMappingId);

            return query.FirstOrDefault();
        }

        public OnlineNutritionistTreatmentCourse GetPreviousOnlineNutritionistTreatmentCourseById(int treatmentCourseId, int onlineNutritionistId, int displayOrder)
        {
            if (treatmentCourseId == 0 || onlineNutritionistId == 0)
                return null;

            // Previous course of the same nutritionist: the largest DisplayOrder strictly below,
            // skipping the current course and courses under deleted topics. Whether the mapping is
            // enabled is not checked.
            return _onlineNutritionistTreatmentCourseRepository.Table.Where(x => x.OnlineNutritionistTopicMapping.OnlineNutritionistId == onlineNutritionistId &&
                !x.OnlineNutritionistTopicMapping.OnlineNutritionistTopic.Deleted && x.Id != treatmentCourseId && x.DisplayOrder < displayOrder)
                .OrderByDescending(x => x.DisplayOrder).FirstOrDefault();
        }

        public OnlineNutritionistTreatmentCourse GetNextOnlineNutritionistTreatmentCourseById(int treatmentCourseId, int onlineNutritionistId, int displayOrder)
        {
            if (treatmentCourseId == 0 || onlineNutritionistId == 0)
                return null;

            // Next course: the smallest DisplayOrder strictly above, in the same scope. Example:
            // courses at orders 2, 4 and 6 with current 4 give 6 here and 2 from the previous
            // lookup.
            return _onlineNutritionistTreatmentCourseRepository.Table.Where(x => x.OnlineNutritionistTopicMapping.OnlineNutritionistId == onlineNutritionistId &&
                !x.OnlineNutritionistTopicMapping.OnlineNutritionistTopic.Deleted && x.Id != treatmentCourseId && x.DisplayOrder > displayOrder)
                .OrderBy(x => x.DisplayOrder).FirstOrDefault();
        }

        public bool DoctorTreatmentCourseDisplayOrderIsAlreadyUsed(int onlineNutritionistTopicMappingId, int displayOrder, int? updatedTreatmentCourseId = null)
        {
            // Display orders are unique per nutritionist, not per topic mapping, so the mapping is
            // first resolved to its nutritionist.
            var onlineNutritionistId = _onlineNutritionistTopicMappingRepository.Table.FirstOrDefault(x => x.Id == onlineNutritionistTopicMappingId)?.OnlineNutritionistId;

            // Looks for any course of that nutritionist, across all of their non-deleted topics,
            // already using displayOrder.
            var dbTreatmentCourse = _onlineNutritionistTreatmentCourseRepository.Table.FirstOrDefault(x => x.OnlineNutritionistTopicMapping.OnlineNutritionistId == onlineNutritionistId
            && !x.OnlineNutritionistTopicMapping.OnlineNutritionistTopic.Deleted && x.DisplayOrder == displayOrder);
            // When editing, a match on the course being edited is not a conflict. Example: order 3
            // is held by course 12; updatedTreatmentCourseId 12 returns false, while 15 or null
            // returns true.
            if ((dbTreatmentCourse != null) && (updatedTreatmentCourseId != null))
            {
                return dbTreatmentCourse.Id != updatedTreatmentCourseId;
            }
            else
            {
                return dbTreatmentCourse != null;
            }
        }

        public IList<OnlineNutritionistTreatmentCourse> GetAllOnlineNutritionistTreatmentCoursesByOnlineNutritionistId(int onlineNutritionistId, bool? isActive = null)
        {
            // An id of 0 returns null, not an empty list.
            if (onlineNutritionistId == 0)
                return null;

            // Only courses under enabled mappings to non-deleted topics; a null isActive keeps
            // active and inactive courses, while true or false restricts them. Sorted by
            // DisplayOrder.
            var query = _onlineNutritionistTreatmentCourseRepository.Table.Where(x => x.OnlineNutritionistTopicMapping.OnlineNutritionistId == onlineNutritionistId
            && !x.OnlineNutritionistTopicMapping.OnlineNutritionistTopic.Deleted && x.OnlineNutritionistTopicMapping.Enabled);

            if (isActive != null)
            {
                query = query.Where(x => x.Active == isActive);
            }

            return query.OrderBy(x => x.DisplayOrder).ToList();
        }

        public IList<OnlineNutritionistTreatmentCourse> GetAllOnlineNutritionistTreatmentCoursesForActiveAndIactiveTopicsByOnlineNutritionistId(int onlineNutritionistId)
        {
            // Like the method above but without the mapping Enabled check or an active filter, so
            // courses under disabled mappings are included; there is no guard for 0.
            var query = _onlineNutritionistTreatmentCourseRepository.Table.Where(x => x.OnlineNutritionistTopicMapping.OnlineNutritionistId == onlineNutritionistId
            && !x.OnlineNutritionistTopicMapping.OnlineNutritionistTopic.Deleted);

            return query.OrderBy(x => x.DisplayOrder).ToList();
        }

        public List<OnlineNutritionistTreatmentCourse> GetAllActiveOnlineNutritionistTreatmentCoursesByOnlineNutritionistIds(List<int> nutritionistIds)
        {
            // Active courses for a set of nutritionists in one query, regardless of mapping
            // Enabled or topic Deleted.
            var query = _onlineNutritionistTreatmentCourseRepository.Table.Where(x => x.Active && nutritionistIds.Contains(x.OnlineNutritionistTopicMapping.OnlineNutritionistId));

            return query.ToList();
        }

        public List<OnlineNutritionistTreatmentCourse> GetOnlineNutritionistTreatmentCourses(int onlineNutritionistId, int locationId)
        {
            // Courses of a nutritionist offered at a location, with locations and session types
            // eager-loaded; no active, enabled or deleted filter is applied.
            return _onlineNutritionistTreatmentCourseRepository.Table
                .Include(x => x.TreatmentCourseLocations)
                .Include(x => x.TreatmentCourseSessionTypes)
                .Where(x => x.OnlineNutritionistTopicMapping.OnlineNutritionistId == onlineNutritionistId &&
                x.TreatmentCourseLocations.Any(y => y.LocationId == locationId))
                .ToList();
        }

        public bool AnyOnlineNutritionistTreatmentCoursesByTopicMappingId(int topicMappingId)
        {
            // True when any course, active or not, belongs to the mapping.
            return _onlineNutritionistTreatmentCourseRepository.Table.Any(x => x.OnlineNutritionistTopicMappingId == topicMappingId);
        }
        #endregion

        #region Methods

        public IList<OnlineNutritionist> GetAllNutritionistsByCompanyId(int companyId)
        {
            // All nutritionists of a company, active or not, unordered.
            var query = _onlineNutritionistRepository.Table.Where(x => x.CompanyId == companyId);

            return query.ToList();
        }
        #endregion


        #region Online nutritionist one off consultation duration

        /// <summary>
        /// Get one off consultation duration for date
        /// </summary>
        /// <param name="onlineNutritionistId">Online nutritionist id</param>
        /// <param name="date">Date</param>
        /// <returns>One off consultation duration</returns>
        public int GetOneOffConsultationDurationForDate(int onlineNutritionistId, DateTime date)
        {
            // Loads the nutritionist by id; an unknown id gives 0.
            var onlineNutritionist = _onlineNutritionistRepository.GetById(onlineNutritionistId);
            if (onlineNutritionist == null)
            {
                return 0;
            }

            // Each history entry holds the duration that applied until its ValidUntil, and the
            // earliest entry whose ValidUntil date is on or after the requested date is the one in
            // force then. Example: entries valid until day 10 and day 40, asked for day 20: day 10
            // is too early, so day 40's OldOneOffConsultationDuration is used. Only the date part
            // is compared, so the ValidUntil day itself still counts.
            var oldOneOffConsultationDuration = onlineNutritionist.OnlineNutritionistOneOffConsultationDurationHistory?
                .OrderBy(x => x.ValidUntil)
                .Where(x => x.ValidUntil.Date >= date.Date)
                .FirstOrDefault()?.OldOneOffConsultationDuration;

            // With no applicable entry the current OneOffConsultationDuration is read through
            // .Value, which requires it to be set.
            return oldOneOffConsultationDuration ?? onlineNutritionist.OneOffConsultationDuration.Value;
        }

        /// <summary>
        /// Get one off consultation duration valid until for date
        /// </summary>
        /// <param name="onlineNutritionistId">Online nutritionist id</param>
        /// <param name="date">Date</param>
        /// <returns>One off consultation duration valid until</returns>
        public DateTime? GetOneOffConsultationDurationValidUntilForDate(int onlineNutritionistId, DateTime date)
        {
            var onlineNutritionist = _onlineNutritionistRepository.GetById(onlineNutritionistId);
            if (onlineNutritionist == null)
            {
                return null;
            }

            // Same entry selection as GetOneOffConsultationDurationForDate, returning its
            // ValidUntil; null means either the current duration applies or the nutritionist is
            // unknown.
            var validUntil = onlineNutritionist.OnlineNutritionistOneOffConsultationDurationHistory?
                .OrderBy(x => x.ValidUntil)
                .Where(x => x.ValidUntil.Date >= date.Date)
                .FirstOrDefault()?.ValidUntil;

            return validUntil;
        }

        /// <summary>
        /// Gets latest interval duration history date
        /// </summary>
        /// <param name="onlineNutritionistId">Online nutritionist id</param>
        /// <returns>Interval duration history date</returns>
        public DateTime? GetLatestIntervalDurationHistoryDate(int onlineNutritionistId)
        {
            // Latest ValidUntil among the nutritionist's history rows, or null when there is no
            // history.
            return _onlineNutritionistOneOffConsultationDurationRepository.Table
                .OrderByDescending(x => x.ValidUntil).FirstOrDefault(x => x.OnlineNutritionistId == onlineNutritionistId)?.ValidUntil;
        }

        /// <summary>
        /// Insert online nutritionist one off consultation duration
        /// </summary>
        /// <param name="intervalDuration">Online nutritionist interval duration</param>
        public void InsertOnlineNutritionistOneOffConsultationDuration(OnlineNutritionistOneOffConsultationDuration intervalDuration)
        {
            // Inserted directly, with no null check and no event.
            _onlineNutritionistOneOffConsultationDurationRepository.Insert(intervalDuration);
        }

        /// <summary>
        /// Is there any online nutritionist one off consultation duration history record
        /// </summary>
        /// <param name="onlineNutritionistId">Online nutritionist id</param>
        /// <returns>Has one off consultation duration history record</returns>
        public bool HasOneOffConsultationDurationHistory(int onlineNutritionistId)
        {
            // True when any history row exists for the nutritionist.
            return _onlineNutritionistOneOffConsultationDurationRepository.Table.Any(x => x.OnlineNutritionistId == onlineNutritionistId);
        }
        #endregion


        #region Languages

        public IList<LanguageNomenclator> GetAllLanguagesByOnlineNutritionistId(int onlineNutritonistId)
        {
            // Languages of one nutritionist, read through the language mapping rows, unordered.
            var query = _onlineNutritionistLanguagesRepository.Table.Include(y => y.LanguageNomenclator)
                .Where(x => x.OnlineNutritionistId == onlineNutritonistId)
                .Select(x => x.LanguageNomenclator);

            return query.ToList();
        }

        public IList<LanguageNomenclator> GetLanguagesSpokenByAtLeastOneNutritionist()
        {
            // Distinct removes a language shared by several nutritionists; languages with no
            // mapping are not listed.
            return _onlineNutritionistLanguagesRepository.Table.Include(y => y.LanguageNomenclator).Select(x => x.LanguageNomenclator).Distinct().ToList();
        }

        #endregion
    }
}
