/*
 * Serves the admin screens for online nutritionists: it builds the service-duration dropdown,
 * saves per-language texts for topics and treatment courses, saves a customer's address and phone
 * attributes, returns Kendo grid JSON for uploaded documents and treatment courses, and prepares
 * the treatment-course edit form. Each action checks the ManageSpecialists permission before doing
 * anything else. The edit action loads the nutritionist and the course, fills the model field by
 * field, and builds the duration list from the nutritionist's consultation interval. It then adds
 * the session types and, after them, the locations, because the location step reads and may change
 * the session-type list.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using System.Xml.Linq;
using Albelio.Admin.Models.OnlineNutritionists;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Services.Customers;
using Albelio.Services.Doctors;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.Media;
using Albelio.Services.Messages;
using Albelio.Services.OnlineNutritionists;
using Albelio.Services.Security;
using Albelio.Services.Stores;
using Albelio.Web.Framework.Kendoui;
using Albelio.Web.Framework.Mvc;
using Albelio.Web.Framework.Security;

namespace Albelio.Admin.Controllers
{
    public partial class OnlineNutritionistController : BaseAdminController
    {
        #region Methods
        /// <summary>
        /// Returns a "0" default entry followed by 23 entries for 10 to 120 minutes in 5-minute
        /// steps. Each label shows the duration and the minutes left until the next multiple of
        /// intervalDuration, so intervalDuration must be positive or the modulo below throws
        /// DivideByZeroException.
        /// </summary>
        private List<SelectListItem> GetAvailableServiceDurations(int intervalDuration)
        {
            var availableDurations = new List<SelectListItem>();
            // These resources are format strings. The placeholders are filled in this order:
            // minutes and break; hours, minutes and break; hours and break.
            var MinutesAndBreak = _localizationService.GetResource("Specialist.ServiceDuration.MinutesAndBreak");
            var HoursMinutesAndBreak = _localizationService.GetResource("Specialist.ServiceDuration.HoursMinutesAndBreak");
            var HoursAndBreak = _localizationService.GetResource("Specialist.ServiceDuration.HoursAndBreak");

            //No Duration
            availableDurations.Add(new SelectListItem { Value = "0", Text = _localizationService.GetResource("Admin.TreatmentCourse.DurationType.Default") });

            for (var duration = 10; duration <= 120; duration += 5)
            {
                var minutes = duration % 60;
                // The break is the gap up to the next interval boundary. With intervalDuration 30:
                // duration 45 gives 45 % 30 = 15, so the break is 30 - 15 = 15; duration 60 gives
                // a remainder of 0, so the break is 0.
                var nextBreak = (duration % intervalDuration == 0) ? 0 : intervalDuration - (duration % intervalDuration);
                string text;

                // Under an hour only minutes are shown. For example, 45 with interval 30 is
                // formatted with (45, 15).
                if (duration < 60)
                {
                    text = string.Format(MinutesAndBreak, minutes, nextBreak);
                    availableDurations.Add(new SelectListItem { Value = (duration).ToString(), Text = text });
                }
                else
                {
                    var hours = duration / 60;
                    // When the duration is whole hours, the shorter format without minutes is
                    // chosen. With interval 30, 90 gives (1, 30, 0) in the hours-and-minutes
                    // format, and 120 gives (2, 0) in the hours-only format.
                    text = (minutes != 0) ? string.Format(HoursMinutesAndBreak, hours, minutes, nextBreak) : string.Format(HoursAndBreak, hours, nextBreak);
                    availableDurations.Add(new SelectListItem { Value = (duration).ToString(), Text = text });
                }
            }

            return availableDurations;
        }

        /// <summary>
        /// Saves each posted locale's Name and Details against the topic, keyed by the locale's
        /// LanguageId. An empty Locales list saves nothing.
        /// </summary>
        [NonAction]
        protected virtual void UpdateLocalesTopic(OnlineNutritionistTopic topic, OnlineNutritionistTopicModel model)
        {
            foreach (var localized in model.Locales)
            {
                _localizedEntityService.SaveLocalizedValue(topic,
                    x => x.Name,
                    localized.Name,
                    localized.LanguageId);

                _localizedEntityService.SaveLocalizedValue(topic,
                    x => x.Details,
                    localized.Details,
                    localized.LanguageId);
            }
        }

        /// <summary>
        /// Works the same way as the topic version, but saves Title and Description for the
        /// treatment course in each posted language.
        /// </summary>
        [NonAction]
        protected virtual void UpdateLocalesTreatmentCourse(OnlineNutritionistTreatmentCourse treatmentCourse, DoctorApplicationTreatmentCourseModel model)
        {
            foreach (var localized in model.Locales)
            {
                _localizedEntityService.SaveLocalizedValue(treatmentCourse,
                    x => x.Title,
                    localized.Title,
                    localized.LanguageId);

                _localizedEntityService.SaveLocalizedValue(treatmentCourse,
                    x => x.Description,
                    localized.Description,
                    localized.LanguageId);
            }
        }

        /// <summary>
        /// Stores the model's contact fields as generic attributes of the customer and does nothing
        /// when the customer is null. The CountyID value is saved under the StateProvinceId
        /// attribute name.
        /// </summary>
        private void SaveOnlineNutritionistGenericAttributes(Customer customer, OnlineNutritionistDetailsModel model)
        {
            if (customer != null)
            {
                _genericAttributeService.SaveAttribute(customer, SystemCustomerAttributeNames.City, model.City);
                _genericAttributeService.SaveAttribute(customer, SystemCustomerAttributeNames.CountryId, model.CountryID);
                _genericAttributeService.SaveAttribute(customer, SystemCustomerAttributeNames.StateProvinceId, model.CountyID);
                _genericAttributeService.SaveAttribute(customer, SystemCustomerAttributeNames.StreetAddress, model.Address);
                _genericAttributeService.SaveAttribute(customer, SystemCustomerAttributeNames.ZipPostalCode, model.ZipCode);
                _genericAttributeService.SaveAttribute(customer, SystemCustomerAttributeNames.Phone, model.Phone);
            }
        }

        /// <summary>
        /// Records the fixed tab name "tab-topics" through SaveSelectedTabName, then redirects to
        /// the action named by methodName with nutritionistId as its route value.
        /// </summary>
        public ActionResult RedirectWithSaveTab(string methodName, string tabName, int? nutritionistId = null)
        {
            SaveSelectedTabName("tab-topics");
            return RedirectToAction(methodName, new { nutritionistId });
        }

        #endregion Methods

        #region Nutritionist

        //Index
        public ActionResult Index()
        {
            // Users without the permission get the access-denied view; everyone else is sent
            // straight to the List action.
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            return RedirectToAction("List");
        }

        [HttpPost]
        public ActionResult OnlineNutritionistDocumentsList(DataSourceRequest command, int uploadedByCustomerId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            // Loads the documents uploaded by the given customer. The grid Total comes from the
            // collection's TotalCount rather than from a count of the projected rows.
            var documents = _onlineNutritionistService.GetOnlineNutritionistDocumentsUploadedBy(uploadedByCustomerId);

            // Splits the stored title into a file name and an extension, and writes dates as
            // dd-MM-yyyy. DownloadGuid and DeletedByDoctor stay null when there is no download or
            // no deletion date.
            var gridModel = new DataSourceResult
            {
                Data = documents.Select(x => new OnlineNutritionistDocumentsGridModel
                {
                    Id = x.Id,
                    DownloadGuid = x.Download?.DownloadGuid,
                    DocumentTitle = System.IO.Path.GetFileNameWithoutExtension(x.DocumentTitle),
                    DocumentType = System.IO.Path.GetExtension(x.DocumentTitle),
                    UploadedAt = x.CreatedOnUtc.ToString("dd-MM-yyyy"),
                    DeletedByDoctor = x.DeletedOnUtc?.ToString("dd-MM-yyyy")
                }),
                Total = documents.TotalCount
            };

            return new JsonResult
            {
                Data = gridModel
            };
        }

        #region Treatment Courses

        [HttpPost]
        public ActionResult DoctorApplicationTreatmentCourseList(DataSourceRequest command, int onlineNutritionistId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            // Loads the nutritionist's treatment courses, including those under inactive topics,
            // so the grid can show both kinds.
            var treatmentCoursesList = _onlineNutritionistService.GetAllOnlineNutritionistTreatmentCoursesForActiveAndIactiveTopicsByOnlineNutritionistId(onlineNutritionistId);

            // A missing MedicalServiceTypeId becomes 0 with an empty type name. Otherwise the enum
            // value's description is used as the resource key for the shown name. Each course must
            // have a topic mapping and a topic, because both are read here.
            var gridModel = treatmentCoursesList.Select(x => new DoctorApplicationTreatmentCourseModel
            {
                Id = x.Id,

                Cost = x.Cost,

                Description = x.GetLocalized(y => y.Description),

                Duration = x.Duration,

                Title = x.GetLocalized(y => y.Title),

                MedicalServiceTypeId = x.MedicalServiceTypeId.HasValue ? x.MedicalServiceTypeId.Value : 0,

                MedicalServiceType = x.MedicalServiceTypeId.HasValue ? _localizationService.GetResource(((MedicalServiceTypeEnum)x.MedicalServiceTypeId.Value).GetDescription().ToString()) : string.Empty,

                IsGroupService = x.IsGroupService,

                IsSpecialistsBoard = x.IsSpecialistsBoard,

                Active = x.Active,

                DisplayOrder = x.DisplayOrder,

                OnlineNutritionistTopicMappingId = x.OnlineNutritionistTopicMapping.Id,

                OnlineNutritionistTopic = x.OnlineNutritionistTopicMapping.OnlineNutritionistTopic.GetLocalized(y => y.Name)
            }); ;

            // The projection is materialized once, so Total is the full row count and the whole
            // list is sent as a single page.
            var treatmentCourses = gridModel.ToList();
            var gridModelPaged = new DataSourceResult
            {
                Data = treatmentCourses,
                Total = treatmentCourses.Count
            };

            return Json(gridModelPaged);
        }

        /// <summary>
        /// Builds one entry for every session type mapped to the nutritionist. The display name
        /// comes from parsing the session type's Name as a ConsultationType, so a name that matches
        /// no enum member makes Enum.Parse throw.
        /// </summary>
        public List<TreatmentCourseSessionMappingModel> PrepareTreatmentCourseSessionTypes(OnlineNutritionist nutritionist, int treatmentCourseId)
        {
            var model = nutritionist.OnlineNutritionistSessionMappings.Select(x =>
            {
                var sessionType = new TreatmentCourseSessionMappingModel();
                sessionType.SessionTypeId = x.OnlineNutritionistSessionTypeId;
                sessionType.Name = _localizationService.GetResource(((ConsultationType)Enum.Parse(typeof(ConsultationType), x.OnlineNutritionistSessionType.Name)).GetDescription());
                sessionType.SystemName = x.OnlineNutritionistSessionType.Name;
                return sessionType;
            }).ToList();

            // Loads the session types already linked to this treatment course, which decide which
            // of the entries above are switched on.
            var treatmentCourseSessionTypeMaps = _onlineNutritionistService.GetTreatmentCourseSessionTypeMaps(treatmentCourseId);

            foreach (var sessionType in model)
            {
                // An entry is enabled only when the course already has that session type mapped.
                // For example, with course maps for types 1 and 3, entries 1 and 3 are enabled and
                // entry 2 is not.
                sessionType.Enabled = treatmentCourseSessionTypeMaps.Select(x => x.SessionTypeId).Contains(sessionType.SessionTypeId);
            }

            return model;
        }

        /// <summary>
        /// Needs model.TreatmentCourseSessionTypes to be filled first and only acts when a
        /// face-to-face entry exists. If no location is available at all, the face-to-face option
        /// is removed. If the nutritionist has no locations, the option stays but gets a disabled
        /// tooltip. Otherwise the location lists are filled.
        /// </summary>
        private void PrepareTreatmentCourseLocations(DoctorApplicationTreatmentCourseModel model, int nutritionistId)
        {
            var faceToFaceSessionType = model.TreatmentCourseSessionTypes.FirstOrDefault(x => x.SystemName == ConsultationType.FaceToFace.ToString());

            if (faceToFaceSessionType != null)
            {
                if (!_onlineNutritionistService.IsAnyLocationAvailable())
                    model.TreatmentCourseSessionTypes.Remove(faceToFaceSessionType);
                else
                {
                    var locations = _onlineNutritionistService.GetAllLocationsByOnlineNutritionistId(nutritionistId);

                    // The tooltip is set on the first entry whose Id matches the face-to-face
                    // entry's Id.
                    if (!locations.Any())
                        model.TreatmentCourseSessionTypes.FirstOrDefault(x => x.Id == faceToFaceSessionType.Id).DisabledTooltip =
                            _localizationService.GetResource("Admin.OnlineNutritionist.TreatmentCourse.FaceToFace.DisabledTooltip");
                    else
                    {
                        // These are the locations already assigned to the course. Disabled
                        // locations are labelled with the localized "inactive" suffix.
                        model.TreatmentCourseLocations = _onlineNutritionistService.GetTreatmentCourseLocations(model.Id).Select(x => new OnlineNutritionistLocationModel
                        {
                            LocationId = x.Id,
                            LocationName = x.GetLocalized(y => y.Name) + (x.Enabled ? "" : " " + _localizationService.GetResource("Admin.OnlineNutritionist.Location.Inactive"))
                        }).ToList();

                        // The nutritionist's remaining locations exclude those already assigned,
                        // so the two lists never share a LocationId.
                        model.OnlineNutritionistLocations = locations.Where(x => !model.TreatmentCourseLocations.Any(y => y.LocationId == x.Id)).Select(x => new OnlineNutritionistLocationModel
                        {
                            LocationId = x.Id,
                            LocationName = x.GetLocalized(y => y.Name) + (x.Enabled ? "" : " " + _localizationService.GetResource("Admin.OnlineNutritionist.Location.Inactive"))
                        }).ToList();
                    }
                }
            }
        }

        //Loads the "Edit treatment course" data in a tab in Doctor Application
        public ActionResult DoctorApplicationTreatmentCourseUpdate(int treatmentId, int nutritionistId)
        {
            // Throws ArgumentException when the course id is unknown, rather than returning a
            // not-found view.
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var model = new DoctorApplicationTreatmentCourseModel();
            var nutritionist = _onlineNutritionistService.GetOnlineNutritionistById(nutritionistId);
            var treatmentCourse = _onlineNutritionistService.GetOnlineNutritionistTreatmentCourseById(treatmentId);

            if (treatmentCourse == null)
                throw new ArgumentException("No treatment course found with the specified id");

            model.Id = treatmentId;
            model.Title = treatmentCourse.Title;
            model.Cost = treatmentCourse.Cost;
            model.Duration = treatmentCourse.Duration;
            model.Description = treatmentCourse.Description;
            model.MedicalServiceTypeId = treatmentCourse.MedicalServiceTypeId.HasValue ? treatmentCourse.MedicalServiceTypeId.Value : 0;
            model.IsGroupService = treatmentCourse.IsGroupService;
            model.IsSpecialistsBoardActive = _onlinePractitionerSettings.SpecialistsBoardEnabled;
            model.IsSpecialistsBoard = treatmentCourse.IsSpecialistsBoard;
            model.Active = treatmentCourse.Active;
            model.DisplayOrder = treatmentCourse.DisplayOrder;
            model.OnlineNutritionistTopicMappingId = treatmentCourse.OnlineNutritionistTopicMappingId;

            model.AllowFreeServicesToBeAdded = _onlinePractitionerSettings.AllowFreeServicesToBeAdded;
            // Loads the medical service types as a translated select list for the dropdown.
            model.MedicalServiceTypes = EnumHelper.ToSelectListWithTranslation<MedicalServiceTypeEnum>(_localizationService, false);

            // Flags whether the nutritionist's consultation duration has a history, which decides
            // whether the interval disclaimer is shown.
            model.ShowIntervalDurationDisclaimer = _onlineNutritionistService.HasOneOffConsultationDurationHistory(nutritionist.Id);
            model.CurrentIntervalDuration = nutritionist.OneOffConsultationDuration;

            model.OnlineNutritionistId = nutritionist.Id;

            // Uses the nutritionist's one-off consultation duration as the interval for the break
            // calculation and falls back to ONE_OFF_CONSULTATION_DURATION_DEFAULT when that
            // duration is not set.
            int intervalDuration = (nutritionist != null && nutritionist.OneOffConsultationDuration.HasValue) ? nutritionist.OneOffConsultationDuration.Value : ONE_OFF_CONSULTATION_DURATION_DEFAULT;
            model.DurationTypes = GetAvailableServiceDurations(intervalDuration);

            // Deleted topics are skipped. Each remaining topic's Name is overwritten on the loaded
            // entity with its localized value, and only enabled mappings become choices in the
            // topic dropdown.
            if (nutritionist.OnlineNutritionistTopicMappings.Count > 0)
            {
                foreach (var topicMapping in nutritionist.OnlineNutritionistTopicMappings.Where(c => c.OnlineNutritionistTopic.Deleted == false))
                {
                    topicMapping.OnlineNutritionistTopic.Name = topicMapping.OnlineNutritionistTopic.GetLocalized(x => x.Name);

                    if (topicMapping.Enabled)
                    {
                        model.AvailableTopicMappingsForTreatmentCourse.Add(new SelectListItem
                        {
                            Value = topicMapping.Id.ToString(),
                            Text = topicMapping.OnlineNutritionistTopic.GetLocalized(x => x.Name),
                        });
                    }
                }
            }

            // Session types must be set before the location step below, because that step looks up
            // the face-to-face entry in this list and may remove it.
            model.TreatmentCourseSessionTypes = PrepareTreatmentCourseSessionTypes(nutritionist, treatmentId);

            PrepareTreatmentCourseLocations(model, nutritionistId);

            //locales
            AddLocales(_languageService, model.Locales, (locale, languageId) =>
            {
                locale.Title = treatmentCourse.GetLocalized(x => x.Title, languageId, false, false);

                locale.Description = treatmentCourse.GetLocalized(x => x.Description, languageId, false, false);
            });

            // Passes the nutritionist id to the view as a string alongside the model.
            ViewBag.nutritionistId = nutritionistId.ToString();
            return View(model);
        }
        #endregion Treatment Courses
        #endregion Nutritionist
    }
}
