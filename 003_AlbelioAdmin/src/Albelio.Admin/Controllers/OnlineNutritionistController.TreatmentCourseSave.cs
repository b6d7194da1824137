/*
 * Handles the admin POST actions that edit, delete and add a nutritionist's treatment courses
 * (services), each of which belongs to one topic mapping. Edit and add run a chain of checks in
 * which each failed check clears a shared success flag instead of returning, so the entity is
 * written only when every check passes. Edit reports problems as notifications and re-renders its
 * form after rebuilding the lists the form does not post back, while add and delete answer with
 * JSON carrying a result flag and a message. Edit and delete both refuse changes that would leave
 * a nutritionist with no active consultation service.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using FluentValidation;
using FluentValidation.Results;
using Albelio.Admin.Extensions;
using Albelio.Admin.Models.Common;
using Albelio.Admin.Models.Customers;
using Albelio.Admin.Models.OnlineNutritionists;
using Albelio.Core;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Seo;
using Albelio.Core.Domain.Stores;
using Albelio.Core.Domain.Customers;
using Albelio.Data;
using Albelio.Services.Catalog;
using Albelio.Services.Customers;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Security;
using Albelio.Services.Seo;
using Albelio.Services.OnlineNutritionists;
using Albelio.Services.Doctors;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Mvc;
using Albelio.Services.Helpers;
using Albelio.Core.Domain.Localization;
using Albelio.Services;
using Albelio.Services.Messages;

namespace Albelio.Admin.Controllers
{
    public partial class OnlineNutritionistController : BaseAdminController
    {
        /// <summary>
        /// Applies a posted edit to an existing course: on success it copies the fields onto the
        /// stored entity, rebuilds its session-type and location links, saves it with its localized
        /// values and redirects to the nutritionist's edit page; otherwise it redisplays the form.
        /// </summary>
        [HttpPost]
        public ActionResult DoctorApplicationTreatmentCourseUpdate(DoctorApplicationTreatmentCourseModel model)
        {
            // The permission check runs before any data is read or changed.
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            // Later checks still run after an earlier one fails, so one request can show several
            // notifications; the flag only decides whether the save happens.
            bool success = true;

            // The 100-character limit applies to the default title and to every non-empty
            // localized title, so an empty locale title never fails.
            if (model.Title.Length > 100 || model.Locales.Any(x => !String.IsNullOrEmpty(x.Title) && x.Title.Length > 100))
            {
                // Only one title message is shown: the default-title message wins, otherwise the
                // first over-long locale's language name is formatted in; e.g. default 80 chars
                // and a locale of 120 gives the locale message.
                var errorMessage = (model.Title.Length > 100) ?
                    _localizationService.GetResource("doctor.application.treatment.course.title.lengthovermax.standard") :
                    string.Format(_localizationService.GetResource("doctor.application.treatment.course.title.lengthovermax.locales"), _languageService.GetLanguageById(model.Locales.FirstOrDefault(x => !String.IsNullOrEmpty(x.Title) && x.Title.Length > 100).LanguageId).Name);

                ErrorNotification(errorMessage, true);
                success = false;
            }
            // && binds tighter than ||, so this reads (non-empty default over 300) or (any
            // localized description over 300); an empty default description is allowed.
            if (!String.IsNullOrEmpty(model.Description) && model.Description.Length > 300 || model.Locales.Any(x => !String.IsNullOrEmpty(x.Description) && x.Description.Length > 300))
            {
                var errorMessage = (!String.IsNullOrEmpty(model.Description) && model.Description.Length > 300) ?
                    _localizationService.GetResource("doctor.application.treatment.course.description.lengthovermax.standard") :
                    string.Format(_localizationService.GetResource("doctor.application.treatment.course.description.lengthovermax.locales"), _languageService.GetLanguageById(model.Locales.FirstOrDefault(x => !String.IsNullOrEmpty(x.Description) && x.Description.Length > 300).LanguageId).Name);

                ErrorNotification(errorMessage, true);
                success = false;
            }

            // A cost of zero or less fails unless settings allow free services or the course is a
            // specialists-board one; e.g. Cost 0, setting off, not board gives the error.
            if (!_onlinePractitionerSettings.AllowFreeServicesToBeAdded && !model.IsSpecialistsBoard && model.Cost <= 0)
            {
                ErrorNotification(_localizationService.GetResource("Admin.OnlineNutritionist.OnlineNutritionist.TreatmentCourse.Cost.Required"), true);
                success = false;
            }

            // The nutritionist is reached through the posted topic mapping, and all of that
            // nutritionist's courses across every mapping are loaded, so the consultation rules
            // below count per nutritionist; modelTreatmentCourse is the stored copy of the course
            // being edited.
            var onlineNutritionistId = _onlineNutritionistService.GetOnlineNutritionistTopicMappingById(model.OnlineNutritionistTopicMappingId).OnlineNutritionistId;
            var treatmentCourses = _onlineNutritionistService.GetAllOnlineNutritionistTreatmentCoursesByOnlineNutritionistId(onlineNutritionistId);
            var modelTreatmentCourse = treatmentCourses.FirstOrDefault(x => x.Id == model.Id);

            // The id is set only when exactly one active consultation exists; with zero or two or
            // more it stays null and the type-change check below cannot fire.
            var isOneActiveConsultation = treatmentCourses.Count(tc => tc.Active && tc.MedicalServiceTypeId == (int)MedicalServiceTypeEnum.Consultation) == 1;
            int? activatedTreatmentCourseId = null;
            if (isOneActiveConsultation)
            {
                activatedTreatmentCourseId = treatmentCourses.FirstOrDefault(tc => tc.Active && tc.MedicalServiceTypeId == (int)MedicalServiceTypeEnum.Consultation)?.Id;
            }
            // Blocks turning the sole active consultation into a Treatment, judged by the stored
            // type; e.g. course A is the only active consultation and is posted as Treatment, so
            // it fails, but with a second active consultation it would pass.
            if (model.MedicalServiceTypeId == (int)MedicalServiceTypeEnum.Treatment && modelTreatmentCourse.MedicalServiceTypeId == (int)MedicalServiceTypeEnum.Consultation &&
                activatedTreatmentCourseId != null && modelTreatmentCourse.Id == activatedTreatmentCourseId)
            {
                ErrorNotification(_localizationService.GetResource("Admin.OnlineNutritionist.OnlineNutritionist.Edit.TreatmentCourse.LastConsultationService.TransformToControl"), true);
                success = false;
            }

            // Runs only if earlier checks passed and the course is posted as inactive; since
            // model.Active is false here, the inequality means the stored course was active, so
            // deactivating the last active consultation is refused.
            if (success && !model.Active)
            {
                if (model.Active != modelTreatmentCourse.Active && modelTreatmentCourse.MedicalServiceTypeId == (int)MedicalServiceTypeEnum.Consultation &&
                    treatmentCourses.Count(tc => tc.Active && tc.MedicalServiceTypeId == (int)MedicalServiceTypeEnum.Consultation) == 1)
                {
                    ErrorNotification(_localizationService.GetResource("Admin.OnlineNutritionist.OnlineNutritionist.Edit.TreatmentCourse.LastConsultationService.Fail"), true);
                    success = false;
                }
            }

            // At least one session type is required; if the Online type, found by its enum name,
            // is among them, the comma-separated location list must also be non-empty.
            if (!model.SelectedMedicalServiceSessionTypeIds.Any())
            {
                ErrorNotification(_localizationService.GetResource("Admin.OnlineNutritionist.TreatmentCourse.Edit.SessionType.Required"), true);
                success = false;
            }
            else
            {
                var sessionTypeOnline = _onlineNutritionistService.GetOnlineNutritionistSessionTypeByName(ConsultationType.Online.ToString());
                if (model.SelectedMedicalServiceSessionTypeIds.Contains(sessionTypeOnline.Id) && String.IsNullOrEmpty(model.SelectedOnlineNutritionistLocations))
                {
                    ErrorNotification(_localizationService.GetResource("Admin.OnlineNutritionist.TreatmentCourse.Location.Required"), true);
                    success = false;
                }
            }

            // Display order must be at least 1 and then unused within the topic mapping; the
            // course's own id is passed to the uniqueness query, which the add path does not do.
            if (model.DisplayOrder < 1 || model.DisplayOrder > int.MaxValue)
            {
                ErrorNotification(_localizationService.GetResource("Admin.OnlineNutritionist.TreatmentCourse.DisplayOrder.Error"), true);
                success = false;
            }
            else
            {
                if (_onlineNutritionistService.DoctorTreatmentCourseDisplayOrderIsAlreadyUsed(model.OnlineNutritionistTopicMappingId, model.DisplayOrder, model.Id))
                {
                    ErrorNotification(_localizationService.GetResource("Admin.OnlineNutritionist.TreatmentCourse.DisplayOrder.NotUnique"), true);
                    success = false;
                }
            }

            if (success)
            {
                // The entity is reloaded through the service; an unknown id throws instead of
                // returning a view.
                var treatmentCourse = _onlineNutritionistService.GetOnlineNutritionistTreatmentCourseById(model.Id);
                if (treatmentCourse == null)
                    throw new ArgumentException("No treatment course found with the specified id");

                treatmentCourse.Title = model.Title;
                treatmentCourse.Cost = model.Cost;
                treatmentCourse.Duration = model.Duration;
                treatmentCourse.Description = String.IsNullOrEmpty(model.Description) ? "" : model.Description;
                treatmentCourse.MedicalServiceTypeId = model.MedicalServiceTypeId;
                treatmentCourse.IsGroupService = model.IsGroupService;
                // The specialists-board flag is written only while that feature is enabled;
                // otherwise the stored value is kept whatever was posted.
                if (_onlinePractitionerSettings.SpecialistsBoardEnabled)
                {
                    treatmentCourse.IsSpecialistsBoard = model.IsSpecialistsBoard;
                }
                treatmentCourse.Active = model.Active;
                treatmentCourse.DisplayOrder = model.DisplayOrder;
                treatmentCourse.OnlineNutritionistTopicMappingId = model.OnlineNutritionistTopicMappingId;

                // Session-type links are replaced wholesale: cleared, then one link per type the
                // service returns for the posted ids.
                treatmentCourse.TreatmentCourseSessionTypes.Clear();
                var sessionTypes = _onlineNutritionistService.GetOnlineNutritionistSessionTypesByIds(model.SelectedMedicalServiceSessionTypeIds);
                foreach (var sessionType in sessionTypes)
                {
                    treatmentCourse.TreatmentCourseSessionTypes.Add(
                        new TreatmentCourseSessionType()
                        {
                            SessionTypeId = sessionType.Id,
                            TreatmentCourseId = treatmentCourse.Id
                        });
                }

                // Locations are cleared on every save, so a course that no longer includes the
                // Online type ends up with none.
                treatmentCourse.TreatmentCourseLocations.Clear();
                if (sessionTypes.Any(x => x.Name == ConsultationType.Online.ToString()))
                {
                    if (!String.IsNullOrEmpty(model.SelectedOnlineNutritionistLocations))
                    {
                        // Only chosen ids that belong to the doctor's current locations are
                        // linked; e.g. "3,5,9" with doctor locations {3,9} links 3 and 9.
                        var chosenOnlineNutritionistLocationsIds = model.SelectedOnlineNutritionistLocations.Split(',')?.Select(int.Parse)?.ToList();
                        var currentDoctorLocationsIds = _onlineNutritionistService.GetLocationsIdsByDoctorId(model.OnlineNutritionistId);
                        foreach (var locationId in chosenOnlineNutritionistLocationsIds.Where(x => currentDoctorLocationsIds.Contains(x)))
                        {
                            treatmentCourse.TreatmentCourseLocations.Add(
                                new TreatmentCourseLocation()
                                {
                                    TreatmentCourseId = treatmentCourse.Id,
                                    LocationId = locationId
                                });
                        }
                    }
                }

                // The course is saved before its localized values, which are written for the same
                // entity.
                _onlineNutritionistService.UpdateOnlineNutritionistTreatmentCourse(treatmentCourse);
                UpdateLocalesTreatmentCourse(treatmentCourse, model);

                // Records the topics tab so the edit page reopens on it after the redirect.
                SaveSelectedTabName("tab-topics");

                // The redirect target comes from the saved mapping id, so a course moved to
                // another mapping leads to that mapping's nutritionist.
                var treatmentCourseMapping = _onlineNutritionistService.GetOnlineNutritionistTopicMappingById(treatmentCourse.OnlineNutritionistTopicMappingId);
                var refOnlineNutritionistId = treatmentCourseMapping.OnlineNutritionistId;
                return RedirectToAction("EditOnlineNutritionist", new { id = refOnlineNutritionistId });
            }

            // Failure path: rebuild the option lists the form needs before redisplaying the posted
            // values.
            model.AllowFreeServicesToBeAdded = _onlinePractitionerSettings.AllowFreeServicesToBeAdded;
            // Despite its name, topicMapping holds the nutritionist entity; a missing mapping or
            // nutritionist makes the duration options fall back to the default one-off duration.
            var topicMapping = _onlineNutritionistService.GetOnlineNutritionistTopicMappingById(model.OnlineNutritionistTopicMappingId)?.OnlineNutritionist;
            int durationPromoValue = topicMapping?.OneOffConsultationDuration ?? ONE_OFF_CONSULTATION_DURATION_DEFAULT;
            model.DurationTypes = GetAvailableServiceDurations(durationPromoValue);
            model.MedicalServiceTypes = EnumHelper.ToSelectListWithTranslation<MedicalServiceTypeEnum>(_localizationService);

            // Only mappings whose topic is not deleted become options; enabled ones also get their
            // in-memory topic name replaced by the localized name.
            if (topicMapping.OnlineNutritionistTopicMappings.Count > 0)
            {
                foreach (var item in topicMapping.OnlineNutritionistTopicMappings.Where(c => !c.OnlineNutritionistTopic.Deleted))
                {
                    if (item.Enabled)
                        item.OnlineNutritionistTopic.Name = item.OnlineNutritionistTopic.GetLocalized(x => x.Name);

                    model.AvailableTopicMappingsForTreatmentCourse.Add(new SelectListItem { Value = item.Id.ToString(), Text = item.OnlineNutritionistTopic.GetLocalized(x => x.Name) });
                }
            }
            // Session types and locations are prepared for the nutritionist, and ViewBag carries
            // the nutritionist's id for the view.
            model.TreatmentCourseSessionTypes = PrepareTreatmentCourseSessionTypes(topicMapping, model.Id);
            PrepareTreatmentCourseLocations(model, topicMapping.Id);
            ViewBag.nutritionistId = topicMapping.Id.ToString();
            return View(model);
        }

        /// <summary>
        /// Deletes a course and answers with JSON: result false plus a message when refused, or an
        /// empty JSON result on success.
        /// </summary>
        [HttpPost]
        public ActionResult DoctorApplicationTreatmentCourseDelete(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var treatmentCourse = _onlineNutritionistService.GetOnlineNutritionistTreatmentCourseById(id);
            if (treatmentCourse == null)
                throw new ArgumentException("No treatment course found with the specified id");

            // The last-consultation rule applies only to an active course, since deleting an
            // inactive one cannot lower the active count.
            if (treatmentCourse.Active)
            {
                var nutritionistId = _onlineNutritionistService.GetOnlineNutritionistTopicMappingById(treatmentCourse.OnlineNutritionistTopicMappingId).OnlineNutritionistId;
                var treatmentCourses = _onlineNutritionistService.GetAllOnlineNutritionistTreatmentCoursesByOnlineNutritionistId(nutritionistId);
                // Refuses when this course is a consultation and the nutritionist has exactly one
                // active consultation, which must then be this one.
                if (treatmentCourse.MedicalServiceTypeId == (int)MedicalServiceTypeEnum.Consultation && treatmentCourses.Count(tc => tc.Active && tc.MedicalServiceTypeId == (int)MedicalServiceTypeEnum.Consultation) == 1)
                {
                    return Json(new
                    {
                        result = false,
                        message = _localizationService.GetResource("Admin.OnlineNutritionist.OnlineNutritionist.TreatmentCourse.LastConsultationService.Fail"),
                    });
                }
            }
            // Any consultation that references this course blocks deletion; this runs after the
            // previous check, so the last-consultation message takes precedence.
            if (_doctorService.TrueIfAnyConsultationsByTreatmentCourseId(treatmentCourse.Id))
            {
                return Json(new
                {
                    result = false,
                    message = _localizationService.GetResource("Admin.OnlineNutritionist.OnlineNutritionist.TreatmentCourse.Delete.Fail")
                });
            }

            _onlineNutritionistService.DeleteOnlineNutritionistTreatmentCourse(treatmentCourse);

            return new NullJsonResult();
        }

        /// <summary>
        /// Creates a course from the posted form and answers with JSON; the same checks as edit
        /// apply, plus a positive duration, but the messages are gathered into one string for the
        /// client.
        /// </summary>
        [HttpPost]
        public ActionResult DoctorApplicationTreatmentCourseAdd(DoctorApplicationTreatmentCourseModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            bool success = true;
            // Messages are joined with "</br>" separators so the client can show them as HTML
            // lines.
            string errorMessage = "";

            if (model.Title.Length > 100 || model.Locales.Any(x => !String.IsNullOrEmpty(x.Title) && x.Title.Length > 100))
            {
                // As in edit, the default-title message takes precedence over the first over-long
                // locale.
                var error = string.Format(
                 (model.Title.Length > 100) ?
                 _localizationService.GetResource("doctor.application.treatment.course.title.lengthovermax.standard") :
                 string.Format(_localizationService.GetResource("doctor.application.treatment.course.title.lengthovermax.locales"), _languageService.GetLanguageById(model.Locales.FirstOrDefault(x => !String.IsNullOrEmpty(x.Title) && x.Title.Length > 100).LanguageId).Name));

                // Appends to the collected text; e.g. over-long title and description give "title
                // message</br>description message</br>".
                errorMessage = string.Format("{0}{1}</br>", errorMessage, error);
                success = false;
            }
            if (!String.IsNullOrEmpty(model.Description) && model.Description.Length > 300 || model.Locales.Any(x => !String.IsNullOrEmpty(x.Description) && x.Description.Length > 300))
            {
                var error = string.Format(
                (!String.IsNullOrEmpty(model.Description) && model.Description.Length > 300) ?
                 _localizationService.GetResource("doctor.application.treatment.course.description.lengthovermax.standard") :
                 string.Format(_localizationService.GetResource("doctor.application.treatment.course.description.lengthovermax.locales"), _languageService.GetLanguageById(model.Locales.FirstOrDefault(x => !String.IsNullOrEmpty(x.Description) && x.Description.Length > 300).LanguageId).Name));

                errorMessage = string.Format("{0}{1}</br>", errorMessage, error);
                success = false;
            }
            // Duration is required only when adding; edit copies it unchecked.
            if (model.Duration <= 0)
            {
                errorMessage = string.Format(string.Concat(errorMessage, _localizationService.GetResource("Admin.OnlineNutritionist.OnlineNutritionist.TreatmentCourse.Duration.Required"), "</br>"), Array.Empty<object>());
                success = false;
            }
            if (!_onlinePractitionerSettings.AllowFreeServicesToBeAdded && !model.IsSpecialistsBoard && model.Cost <= 0)
            {
                errorMessage = string.Format(string.Concat(errorMessage, _localizationService.GetResource("Admin.OnlineNutritionist.OnlineNutritionist.TreatmentCourse.Cost.Required"), "</br>"), Array.Empty<object>());
                success = false;
            }

            // From here, messages are assigned rather than appended, so a session-type, location
            // or display-order failure replaces everything collected so far and only the last such
            // failure is returned.
            if (!model.SelectedMedicalServiceSessionTypeIds.Any())
            {
                errorMessage = _localizationService.GetResource("Admin.OnlineNutritionist.TreatmentCourse.SessionType.Required");
                success = false;
            }
            else
            {
                var sessionTypeOnline = _onlineNutritionistService.GetOnlineNutritionistSessionTypeByName(ConsultationType.Online.ToString());
                if (model.SelectedMedicalServiceSessionTypeIds.Contains(sessionTypeOnline.Id) && String.IsNullOrEmpty(model.SelectedOnlineNutritionistLocations))
                {
                    errorMessage = _localizationService.GetResource("Admin.OnlineNutritionist.TreatmentCourse.Location.Required");
                    success = false;
                }
            }
            // Tells the client that the failure concerns the display order, so it can mark that
            // field.
            var isInvalidDisplayOrder = false;
            if (model.DisplayOrder < 1 || model.DisplayOrder > int.MaxValue)
            {
                errorMessage = _localizationService.GetResource("Admin.OnlineNutritionist.TreatmentCourse.DisplayOrder.Error");
                isInvalidDisplayOrder = true;
                success = false;
            }
            else
            {
                // No course id is passed because the course does not exist yet.
                if (_onlineNutritionistService.DoctorTreatmentCourseDisplayOrderIsAlreadyUsed(model.OnlineNutritionistTopicMappingId, model.DisplayOrder))
                {
                    errorMessage = _localizationService.GetResource("Admin.OnlineNutritionist.TreatmentCourse.DisplayOrder.NotUnique");
                    isInvalidDisplayOrder = true;
                    success = false;
                }
            }

            if (success)
            {
                // Unlike edit, the specialists-board flag is copied as posted, whatever the
                // feature setting.
                var treatmentCourse = new OnlineNutritionistTreatmentCourse()
                {
                    Title = model.Title,
                    Cost = model.Cost,
                    Description = String.IsNullOrEmpty(model.Description) ? "" : model.Description,
                    Duration = model.Duration,
                    MedicalServiceTypeId = model.MedicalServiceTypeId,
                    IsGroupService = model.IsGroupService,
                    IsSpecialistsBoard = model.IsSpecialistsBoard,
                    Active = model.Active,
                    DisplayOrder = model.DisplayOrder,
                    OnlineNutritionistTopicMappingId = model.OnlineNutritionistTopicMappingId
                };

                var sessionTypes = _onlineNutritionistService.GetOnlineNutritionistSessionTypesByIds(model.SelectedMedicalServiceSessionTypeIds);
                foreach (var sessionType in sessionTypes)
                {
                    treatmentCourse.TreatmentCourseSessionTypes.Add(
                        new TreatmentCourseSessionType()
                        {
                            SessionTypeId = sessionType.Id,
                            TreatmentCourseId = treatmentCourse.Id
                        });
                }
                // Locations are linked only when an Online session type is selected and only for
                // ids among the doctor's current locations, as in edit.
                if (sessionTypes.Any(x => x.Name == ConsultationType.Online.ToString()))
                {
                    if (!String.IsNullOrEmpty(model.SelectedOnlineNutritionistLocations))
                    {
                        var chosenOnlineNutritionistLocationsIds = model.SelectedOnlineNutritionistLocations.Split(',')?.Select(int.Parse)?.ToList();
                        var currentOnlineNutritionistLocationsIds = _onlineNutritionistService.GetLocationsIdsByDoctorId(model.OnlineNutritionistId);
                        foreach (var locationId in chosenOnlineNutritionistLocationsIds.Where(x => currentOnlineNutritionistLocationsIds.Contains(x)))
                        {
                            treatmentCourse.TreatmentCourseLocations.Add(
                                new TreatmentCourseLocation()
                                {
                                    TreatmentCourseId = treatmentCourse.Id,
                                    LocationId = locationId
                                });
                        }
                    }
                }

                // The course is inserted before its localized values are written for it.
                _onlineNutritionistService.InsertOnlineNutritionistTreatmentCourse(treatmentCourse);
                UpdateLocalesTreatmentCourse(treatmentCourse, model);

                return Json(new { result = true }, JsonRequestBehavior.AllowGet);
            }
            // On failure the collected message and the display-order marker go back together with
            // result false.
            return Json(new { result = false, message = errorMessage, isInvalidDisplayOrder = isInvalidDisplayOrder }, JsonRequestBehavior.AllowGet);
        }
    }
}
