/*
 * Mirrors the remote appointment service's locations, specialities and specialists into local
 * records through an HTTP client that is authenticated when the provider is built. Each Sync
 * method posts to one endpoint, blocks on the result and walks the returned data array. Matching
 * on external id, it updates an existing record or inserts a new one, collecting the local ids it
 * touched. Local records missing from that list are then switched off: locations are disabled,
 * topics are flagged deleted, and nutritionists are deactivated with their future consultations
 * cancelled. For each specialist, topic mappings are synced first, and the mapping id they return
 * decides where that specialist's treatment courses are attached. Topics and locations should be
 * synced beforehand, since unknown speciality ids are skipped and course locations are built from
 * the stored location list.
 */
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Logging;
using Albelio.Core.Infrastructure;
using Albelio.Services.Customers;
using Albelio.Services.Doctors;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.OnlineNutritionists;
using Albelio.Services.Seo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;

namespace Albelio.Services.DoctorAvailabilities
{
    /// <summary>
    /// Resolves every dependency itself from the engine's service locator, so it can be created
    /// with no constructor arguments.
    /// </summary>
    public class DrasatraOnlineNutritionistsSyncProvider : IOnlineNutritionistsSyncProvider
    {
        private readonly IOnlineNutritionistService _onlineNutritionistService;
        private readonly IDoctorService _doctorService;
        private readonly ICustomerService _customerService;
        private readonly IConsultationService _consultationService;
        private readonly IUrlRecordService _urlRecordService;
        private readonly ILocalizationService _localizationService;
        private readonly LocalizationSettings _localizationSettings;
        private readonly ILogger _logger;
        /// <summary>
        /// _client is the HttpClient held by the helper, so relative paths such as
        /// appointments/get_locations resolve against whatever base address that client carries.
        /// </summary>
        private HttpClientHelper _clientHelper;
        private HttpClient _client;
        public DrasatraOnlineNutritionistsSyncProvider()
        {
            _onlineNutritionistService = EngineContext.Current.Resolve<IOnlineNutritionistService>();
            _doctorService = EngineContext.Current.Resolve<IDoctorService>();
            _customerService = EngineContext.Current.Resolve<ICustomerService>();
            _consultationService = EngineContext.Current.Resolve<IConsultationService>();
            _urlRecordService = EngineContext.Current.Resolve<IUrlRecordService>();
            _localizationService = EngineContext.Current.Resolve<ILocalizationService>();
            _localizationSettings = EngineContext.Current.Resolve<LocalizationSettings>();
            // GetInstance supplies the helper whose HttpClient and token this provider uses for
            // every call below.
            _clientHelper = HttpClientHelper.GetInstance();
            _client = _clientHelper.HttpClient;
            _logger = EngineContext.Current.Resolve<ILogger>();
            // Token expiry is logged before and after Authenticate so the log shows whether
            // authentication replaced the token; AuthToken must already be set here because its
            // ExpiresAt is read before Authenticate runs.
            _logger.InsertLog(LogLevel.Information, "DrasatraProvider_InitialToken", "Token expires at: " + _clientHelper.AuthToken.ExpiresAt.ToString());
            _clientHelper.Authenticate();
            _logger.InsertLog(LogLevel.Information, "DrasatraProvider_FinalToken", "Token expires at: " + _clientHelper.AuthToken.ExpiresAt.ToString());
        }

        public void SyncLocations()
        {
            _logger.InsertLog(LogLevel.Information, "Location", "Sync_Locations_Entered");

            // Posts with no body and blocks on .Result until the reply arrives; a transport
            // failure surfaces as an AggregateException from .Result and never reaches the status
            // check below.
            var response = _client.PostAsync("appointments/get_locations", null).Result;

            _logger.InsertLog(LogLevel.Information, "Location", "Sync_Locations_AfterOmniCall");

            if (response.IsSuccessStatusCode)
            {
                string result = response.Content.ReadAsStringAsync().Result;
                JObject jsonDocClinic = JObject.Parse(result);
                // The reply is expected to be an object whose data property holds the array; if
                // data is absent, the cast yields null and the foreach throws before any location
                // is disabled.
                JArray docList = (JArray)jsonDocClinic["data"];
                // Collects the local id of every location present in the reply, whether updated or
                // inserted, so the step after the loop can tell which stored locations were
                // absent.
                List<int> updatedLocationIds = new List<int>();
                foreach (JToken item in docList)
                {
                    int externalId = Convert.ToInt32(item["locationId"]);

                    Location location = _onlineNutritionistService.GetLocationByExternalId(externalId);

                    if (location != null)
                    {
                        // A matched location is re-enabled, so a location switched off by an
                        // earlier run comes back when it reappears remotely.
                        updatedLocationIds.Add(location.Id);
                        location.Name = item["name"].ToString();
                        location.Enabled = true;
                        _onlineNutritionistService.UpdateLocation(location);
                        _logger.InsertLog(LogLevel.Information, "Location_Updated", "Location_id: " + location.Id.ToString());
                    }
                    else
                    {
                        location = new Location()
                        {
                            ExternalId = Convert.ToInt32(item["locationId"]),//external id
                            Address = string.Empty,
                            Enabled = true,
                            Name = item["name"].ToString(),
                            CreatedOnUtc = DateTime.UtcNow,
                        };
                        _onlineNutritionistService.InsertLocation(location);
                        _logger.InsertLog(LogLevel.Information, "Location_Inserted", "Location_id: " + location.Id.ToString());
                        updatedLocationIds.Add(location.Id);
                    }

                }
                // Worked example: stored locations 1, 2 and 3 with a reply matching 1 and 3 give
                // [2], so only location 2 is disabled; an empty data array disables them all. This
                // class never deletes locations.
                List<int> clinicIds = _onlineNutritionistService.GetLocations().Select(x => x.Id).Except(updatedLocationIds).ToList();
                foreach (var locationId in clinicIds)
                {
                    Location location = _onlineNutritionistService.GetLocationById(locationId);
                    location.Enabled = false;
                    _onlineNutritionistService.UpdateLocation(location);
                    _logger.InsertLog(LogLevel.Information, "Location_updated", "Location_id: " + location.Id.ToString());
                }

            }
            else
            {
                // On a non-success status nothing local is changed; the status name, for example
                // NotFound, is logged and thrown as the exception message.
                _logger.InsertLog(LogLevel.Information, "Location_sync_exception_thrown", response.StatusCode.ToString());
                throw new Exception(response.StatusCode.ToString());
            }
        }

        public void SyncSpecialities()
        {
            _logger.InsertLog(LogLevel.Information, "OnlineNutritionistTopic", "Sync_OnlineNutritionistTopics_Entered");
            var response = _client.PostAsync("appointments/get_specialities", null).Result;

            _logger.InsertLog(LogLevel.Information, "OnlineNutritionistTopic", "Sync_OnlineNutritionistTopics_AfterOmniCall");

            if (response.IsSuccessStatusCode)
            {
                string result = response.Content.ReadAsStringAsync().Result;
                JObject jsonDocClinic = JObject.Parse(result);
                JArray docList = (JArray)jsonDocClinic["data"];
                List<int> updatedTopicIds = new List<int>();
                foreach (JToken item in docList)
                {
                    int externalId = Convert.ToInt32(item["specialtyId"]);

                    OnlineNutritionistTopic onlineNutritionistTopic = _onlineNutritionistService.GetOnlineNutritionistTopicByExternalId(externalId);

                    if (onlineNutritionistTopic != null)
                    {
                        // Topics use a Deleted flag instead of Enabled; a matched topic has
                        // Deleted cleared, so a topic removed by an earlier run is restored when
                        // it reappears.
                        updatedTopicIds.Add(onlineNutritionistTopic.Id);
                        onlineNutritionistTopic.Name = item["name"].ToString();
                        onlineNutritionistTopic.Deleted = false;
                        _onlineNutritionistService.UpdateOnlineNutritionistTopic(onlineNutritionistTopic);
                        _logger.InsertLog(LogLevel.Information, "OnlineNutritionistTopic_Updated", "TopicId: " + onlineNutritionistTopic.Id.ToString());
                    }
                    else
                    {
                        onlineNutritionistTopic = new OnlineNutritionistTopic()
                        {
                            Name = item["name"].ToString(),
                            Details = string.Empty,
                            Deleted = false,
                            CreatedOnUtc = DateTime.UtcNow,
                            PictureId = null,
                            ExternalId = Convert.ToInt32(item["specialtyId"]),
                        };
                        _onlineNutritionistService.InsertOnlineNutritionistTopic(onlineNutritionistTopic);
                        _logger.InsertLog(LogLevel.Information, "OnlineNutritionistTopic_Inserted", "TopicId: " + onlineNutritionistTopic.Id.ToString());
                        updatedTopicIds.Add(onlineNutritionistTopic.Id);
                    }
                }
                // GetOnlineNutritionistTopics(null, false) supplies the stored topics compared
                // here, and those not in updatedTopicIds are soft-deleted; for example, stored
                // topics 4 and 5 with a reply matching 5 mark topic 4 deleted.
                List<int> topicIds = _onlineNutritionistService.GetOnlineNutritionistTopics(null, false).Select(x => x.Id).Except(updatedTopicIds).ToList();
                foreach (var topicId in topicIds)
                {
                    var topic = _onlineNutritionistService.GetOnlineNutritionistTopicById(topicId);
                    topic.Deleted = true;
                    _onlineNutritionistService.UpdateOnlineNutritionistTopic(topic);
                    _logger.InsertLog(LogLevel.Information, "OnlineNutritionistTopic_Updated", "TopicId: " + topic.Id.ToString());
                }
            }
            else
            {
                _logger.InsertLog(LogLevel.Information, "OnlineNutritionistTopic_Sync_Exception_Thrown", response.StatusCode.ToString());
                throw new Exception(response.StatusCode.ToString());
            }
        }

        public void SyncOnlineNutritionists()
        {
            _logger.InsertLog(LogLevel.Information, "OnlineNutritionist", "Sync_OnlineNutritionist_Entered");
            var response = _client.PostAsync("appointments/get_specialists", null).Result;

            _logger.InsertLog(LogLevel.Information, "OnlineNutritionist", "Sync_OnlineNutritionist_AfterOmniCall");

            if (response.IsSuccessStatusCode)
            {
                string result = response.Content.ReadAsStringAsync().Result;
                JObject jsonDocClinic = JObject.Parse(result);
                JArray docList = (JArray)jsonDocClinic["data"];
                List<int> updatedOnlineNutritionistIds = new List<int>();
                foreach (JToken item in docList)
                {
                    // Specialists are matched on resourceId, which is stored as
                    // AvailabilitiesExternalId.
                    int availabilitiesExternalId = Convert.ToInt32(item["resourceId"]);

                    OnlineNutritionist onlineNutritionist = _onlineNutritionistService.GetOnlineNutritionistByAvailabilitiesExternalId(availabilitiesExternalId);

                    if (onlineNutritionist != null)
                    {
                        updatedOnlineNutritionistIds.Add(onlineNutritionist.Id);
                        onlineNutritionist.FirstName = item["firstName"].ToString();
                        onlineNutritionist.LastName = item["lastName"].ToString();
                        onlineNutritionist.SmallDescription = item["position"].ToString();
                        onlineNutritionist.About = item["description"].ToString();
                        onlineNutritionist.Active = true;
                        _onlineNutritionistService.UpdateOnlineNutritionist(onlineNutritionist);
                        _logger.InsertLog(LogLevel.Information, "OnlineNutritionist_Updated", "OnlineNutritionistId: " + onlineNutritionist.Id.ToString());
                    }
                    else
                    {
                        // A new specialist first gets a customer account with the Registered role,
                        // because the nutritionist record below takes that customer's Id as
                        // CustomerId; the customer must therefore be inserted first.
                        var onlineNutritionistCustomer = new Customer
                        {
                            CustomerGuid = Guid.NewGuid(),
                            FirstName = item["firstName"].ToString(),
                            LastName = item["lastName"].ToString(),
                            CreatedOnUtc = DateTime.UtcNow,
                            LastActivityDateUtc = DateTime.UtcNow,
                            Active = true,
                        };
                        onlineNutritionistCustomer.CustomerRoles.Add(_customerService.GetCustomerRoleBySystemName(SystemCustomerRoleNames.Registered));
                        _customerService.InsertCustomer(onlineNutritionistCustomer);
                        _logger.InsertLog(LogLevel.Information, "OnlineNutritionist_Customer_Inserted", "OnlineNutritionist_CustomerId: " + onlineNutritionistCustomer.Id.ToString());

                        onlineNutritionist = new OnlineNutritionist()
                        {
                            CustomerId = onlineNutritionistCustomer.Id,
                            AvailabilitiesExternalId = availabilitiesExternalId,
                            FirstName = item["firstName"].ToString(),
                            LastName = item["lastName"].ToString(),
                            SmallDescription = item["position"].ToString(),
                            About = item["description"].ToString(),
                            Active = true,
                            CreatedOnUtc = DateTime.UtcNow,
                            OneOffConsultationDuration = 5,//default value for OneOffConsultationDuration
                        };
                        _onlineNutritionistService.InsertOnlineNutritionist(onlineNutritionist);
                        _logger.InsertLog(LogLevel.Information, "OnlineNutritionist_Inserted", "OnlineNutritionistId: " + onlineNutritionist.Id.ToString());

                        // The slug is built from first and last name after the nutritionist is
                        // inserted, so SaveSlug receives a stored entity; the same slug is then
                        // copied into FriendlySystemName and saved with a second update.
                        var sename = onlineNutritionist.ValidateSeName(string.Empty, onlineNutritionist.FirstName + " " + onlineNutritionist.LastName, true);
                        _urlRecordService.SaveSlug(onlineNutritionist, sename, 0);
                        onlineNutritionist.FriendlySystemName = sename;
                        _onlineNutritionistService.UpdateOnlineNutritionist(onlineNutritionist);

                        updatedOnlineNutritionistIds.Add(onlineNutritionist.Id);
                    }

                    // Runs for both matched and new specialists; the mapping id returned, which is
                    // 0 if no speciality matched a stored topic, tells the course sync which
                    // mapping to attach activities to.
                    int markedTopicMappingId = SyncOnlineNutritionistTopicMappings(onlineNutritionist, item["specialities"]);
                    SyncOnlineNutritionistTreatmentCourses(markedTopicMappingId, onlineNutritionist, item["activities"]);
                }
                // Lists stored nutritionists through GetOnlineNutritionists with the given
                // arguments and keeps those not seen in this reply; each one is deactivated, and
                // its upcoming consultations are handled below.
                List<int> onlineNutritionistIds = _onlineNutritionistService.GetOnlineNutritionists(0, 0, 0, 0, 0, 0, 0, int.MaxValue, null, null, null, null, null, false).Select(x => x.Id).Except(updatedOnlineNutritionistIds).ToList();
                foreach (var onlineNutritionistId in onlineNutritionistIds)
                {
                    OnlineNutritionist onlineNutritionist = _onlineNutritionistService.GetOnlineNutritionistById(onlineNutritionistId);
                    onlineNutritionist.Active = false;
                    _onlineNutritionistService.UpdateOnlineNutritionist(onlineNutritionist);

                    // Only nutritionists with future appointments go through cancellation; each
                    // consultation from the current day onward is cancelled with status
                    // CancelledByClinic.
                    if (_doctorService.OnlineNutritionistHasFutureAppointments(onlineNutritionistId))
                    {
                        // The status description is used as a resource key and resolved once in
                        // the default admin language, then reused for every consultation of this
                        // nutritionist.
                        string description = _localizationService.GetResource(ConsultationStatus.CancelledByClinic.GetDescription(), _localizationSettings.DefaultAdminLanguageId);
                        IList<Consultation> consultations = _doctorService.GetFutureAppointmentsIncludingCurrentDayByOnlineNutritionistId(onlineNutritionistId);
                        foreach (var consultation in consultations)
                        {
                            var cancelResult = _consultationService.CancelConsultationByAdmin(consultation, ConsultationStatus.CancelledByClinic, description, false, ConsultationStatus.CancelledByClinic.GetDescription());

                            // A failed cancellation is only logged with its consultation id, and
                            // the loop carries on with the remaining consultations.
                            if (!cancelResult.Success)
                            {
                                _logger.InsertLog(LogLevel.Information, "InactiveOnlineNutritionist_ConsultationCancelled", "ConsultationId: " + consultation.Id.ToString());
                            }
                        }
                    }

                    _logger.InsertLog(LogLevel.Information, "OnlineNutritionist_Updated", "OnlineNutritionistId: " + onlineNutritionist.Id.ToString());
                }

            }
            else
            {
                _logger.InsertLog(LogLevel.Information, "OnlineNutritionist_Sync_Exception_Thrown", response.StatusCode.ToString());
                throw new Exception(response.StatusCode.ToString());
            }
        }

        /// <summary>
        /// Brings a nutritionist's topic mappings in line with the specialities array and returns
        /// the id of the mapping its courses should hang on. Specialities whose external id has no
        /// stored topic are ignored. Known ones get a new enabled mapping or have their existing
        /// mapping re-enabled. Mappings whose topic is absent from the array are disabled and
        /// unmarked, not removed.
        /// </summary>
        public int SyncOnlineNutritionistTopicMappings(OnlineNutritionist doc, JToken specialities)
        {
            var topicMappings = doc.OnlineNutritionistTopicMappings;
            // The Select is deferred, so each Contains below and the Except after the loop
            // enumerate topicMappings again at that moment instead of using a snapshot.
            var topicMappingIds = topicMappings.Select(x => x.OnlineNutritionistTopicId);
            List<int> activeTopicIds = new List<int>();
            int markedTopicMappingId = 0;
            foreach (var item in specialities)
            {
                int specialityExternalId = Convert.ToInt32(item["specialityId"]);
                var speciality = _onlineNutritionistService.GetOnlineNutritionistTopicByExternalId(specialityExternalId);

                if (speciality != null)
                {
                    int specialityId = speciality.Id;
                    activeTopicIds.Add(specialityId);
                    var topicMapping = new OnlineNutritionistTopicMapping();
                    if (!topicMappingIds.Contains(speciality.Id))
                    {
                        topicMapping.OnlineNutritionistId = doc.Id;
                        topicMapping.OnlineNutritionistTopicId = specialityId;
                        topicMapping.Enabled = true;
                        topicMapping.CreatedOnUtc = DateTime.UtcNow;
                        // Marked is taken from the speciality entry's implicit flag.
                        topicMapping.Marked = Convert.ToBoolean(item["implicit"]);

                        doc.OnlineNutritionistTopicMappings.Add(topicMapping);
                    }
                    else
                    {
                        topicMapping = topicMappings.FirstOrDefault(x => x.OnlineNutritionistTopicId == specialityId);
                        topicMapping.Enabled = true;
                        topicMapping.Marked = Convert.ToBoolean(item["implicit"]);
                    }
                    // The nutritionist is saved after each speciality, before the mapping's id is
                    // read below.
                    _onlineNutritionistService.UpdateOnlineNutritionist(doc);
                    _logger.InsertLog(LogLevel.Information, "OnlineNutritionistTopicMappingSync_OnlineNutritionistUpdated", "OnlineNutritionistId: " + doc.Id.ToString());

                    // Worked example: specialities A (implicit false), B (implicit true) and C
                    // (implicit false) give A's id after the first entry and B's after the second,
                    // and C leaves it at B. With no implicit entry, the first matched mapping
                    // wins; with several implicit ones, the last wins.
                    if (markedTopicMappingId == 0 || topicMapping.Marked)//if markedTopicMappingId not yet assigned or topicMapping.Marked is true then assign ID value
                    {
                        markedTopicMappingId = topicMapping.Id;
                    }
                }
            }

            // Topics that had a mapping but are missing from the reply; their mappings stay
            // attached to the nutritionist but are switched off.
            List<int> disabledTopicIds = topicMappingIds.Except(activeTopicIds).ToList();
            foreach (var disabledSpecialityId in disabledTopicIds)
            {
                var topicMapping = doc.OnlineNutritionistTopicMappings.FirstOrDefault(x => x.OnlineNutritionistTopicId == disabledSpecialityId);
                topicMapping.Enabled = false;
                topicMapping.Marked = false;
            }


            _onlineNutritionistService.UpdateOnlineNutritionist(doc);
            _logger.InsertLog(LogLevel.Information, "OnlineNutritionistTopicMappingSync_OnlineNutritionistUpdated", "OnlineNutritionistId: " + doc.Id.ToString());

            return markedTopicMappingId;
        }

        /// <summary>
        /// Creates, updates or deactivates a nutritionist's treatment courses from the activities
        /// array. Each course is tied to the given topic mapping id, to the locations from
        /// GetLocations and to a single Consultation session type.
        /// </summary>
        public void SyncOnlineNutritionistTreatmentCourses(int markedTopicMappingId, OnlineNutritionist doc, JToken activities)
        {
            // Ids of the courses this nutritionist already has; the end of the method compares
            // them with the ids seen in this reply. The Select is deferred over the fetched list,
            // so ids are projected again on each Contains.
            IEnumerable<int> oldActiviteIds = _onlineNutritionistService.GetAllOnlineNutritionistTreatmentCoursesByOnlineNutritionistId(doc.Id).Select(x => x.Id);
            List<int> activeActivityIds = new List<int>();
            // With mapping id 0 no activity is processed, so every existing course id of this
            // nutritionist ends up in the deactivation list below.
            if (markedTopicMappingId != 0)
            {
                foreach (var item in activities)
                {
                    int activityExternalId = Convert.ToInt32(item["id"]);
                    // Lookup is by external id together with the marked mapping id, so the same
                    // remote activity stored under a different mapping is not found here.
                    var internalActivity = _onlineNutritionistService.GetOnlineNutritionistTreatmentCourseByExternalIdAndTopicMappingId(activityExternalId, markedTopicMappingId);

                    // A course that is found but is not among this nutritionist's existing ids is
                    // not reused; a new course is inserted instead.
                    if (internalActivity == null || !oldActiviteIds.Contains(internalActivity.Id))
                    {
                        //Insert Activity
                        internalActivity = new OnlineNutritionistTreatmentCourse();
                        internalActivity.Active = true;
                        internalActivity.Description = item["services"].ToString();
                        // standardDuration is read as a TimeSpan and truncated to whole minutes:
                        // 01:30:00 gives 90 and 00:45:30 gives 45.
                        internalActivity.Duration = (int)((TimeSpan)item["standardDuration"]).TotalMinutes;
                        internalActivity.Cost = Convert.ToDecimal(item["totalValue"]);
                        internalActivity.Title = item["name"].ToString();
                        // New courses are typed as Consultation, while the update branch leaves
                        // this field as it was.
                        internalActivity.MedicalServiceTypeId = (int)MedicalServiceTypeEnum.Consultation;
                        internalActivity.ExternalId = activityExternalId;
                        internalActivity.OnlineNutritionistTopicMappingId = markedTopicMappingId;

                        _onlineNutritionistService.InsertOnlineNutritionistTreatmentCourse(internalActivity);
                        // Locations and session types are assigned after insertion because they
                        // need the course's Id; the session type id falls back to 0 when no
                        // session type is named after ConsultationType.Consultation.
                        internalActivity.TreatmentCourseLocations = _onlineNutritionistService.GetLocations().Select(x => new TreatmentCourseLocation { LocationId = x.Id, TreatmentCourseId = internalActivity.Id }).ToList();
                        internalActivity.TreatmentCourseSessionTypes = new List<TreatmentCourseSessionType>
                            {
                                new TreatmentCourseSessionType{SessionTypeId = _onlineNutritionistService.GetOnlineNutritionistSessionTypeByName(ConsultationType.Consultation.ToString())?.Id ?? 0, TreatmentCourseId = internalActivity.Id},
                            };
                    }
                    else
                    {
                        //Update Activity
                        internalActivity.Active = true;
                        internalActivity.Description = item["services"].ToString();
                        internalActivity.Duration = (int)((TimeSpan)item["standardDuration"]).TotalMinutes;
                        internalActivity.Cost = Convert.ToDecimal(item["totalValue"]);
                        internalActivity.Title = item["name"].ToString();
                        internalActivity.OnlineNutritionistTopicMappingId = markedTopicMappingId;

                        _onlineNutritionistService.UpdateOnlineNutritionistTreatmentCourse(internalActivity);
                        _logger.InsertLog(LogLevel.Information, "OnlineNutritionistTreatmentCourse_Updated", "TreatmentCourseId: " + internalActivity.Id.ToString());

                        // On update, the location and session type lists are rebuilt from scratch
                        // from GetLocations and the Consultation session type, replacing the lists
                        // the course had before.
                        internalActivity.TreatmentCourseLocations = _onlineNutritionistService.GetLocations().Select(x => new TreatmentCourseLocation { LocationId = x.Id, TreatmentCourseId = internalActivity.Id }).ToList();
                        internalActivity.TreatmentCourseSessionTypes = new List<TreatmentCourseSessionType>
                            {
                                new TreatmentCourseSessionType{SessionTypeId = _onlineNutritionistService.GetOnlineNutritionistSessionTypeByName(ConsultationType.Consultation.ToString())?.Id ?? 0, TreatmentCourseId = internalActivity.Id},
                            };
                    }

                    // Both branches record the id, which keeps the course out of the deactivation
                    // list.
                    activeActivityIds.Add(internalActivity.Id);
                }
            }

            // Example: existing courses 10, 11 and 12 with activities matching 10 and 12 leave
            // [11] to be set inactive.
            List<int> disabledActivityIds = oldActiviteIds.Except(activeActivityIds).ToList();
            foreach (var disabledActivityId in disabledActivityIds)
            {
                var activity = _onlineNutritionistService.GetOnlineNutritionistTreatmentCourseById(disabledActivityId);
                activity.Active = false;
            }

            // The nutritionist is saved once more at the end, after all course changes.
            _onlineNutritionistService.UpdateOnlineNutritionist(doc);
            _logger.InsertLog(LogLevel.Information, "OnlineNutritionistTreatmentCoursesSync_OnlineNutritionistUpdated", "OnlineNutritionistId: " + doc.Id.ToString());
        }
    }
}
