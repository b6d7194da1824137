/*
 * Admin actions for editing a location, checking doctors' services at a location over JSON, and
 * listing and creating "show by" options. Every public action first checks the ManageSpecialists
 * permission and returns the access-denied view if it fails. The location form is built from the
 * entity on GET. On POST the form writes the plain fields back, reconciles which nutritionists are
 * linked to the location, adjusts the treatment courses of removed nutritionists, rebuilds the
 * link list, saves it and then saves the per-language values. The show-by grid converts the user's
 * date range to UTC and pages through the service results.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Admin.Models.OnlineNutritionists;
using Albelio.Services.Security;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.Helpers;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using System.Linq;
using Albelio.Core;
using Albelio.Services.Localization;
using Albelio.Services.OnlineNutritionists;
using Albelio.Core.Domain.Doctor;
using System;

namespace Albelio.Admin.Controllers
{
    public partial class OnlineNutritionistController : BaseAdminController
    {
        /// <summary>
        /// Builds the edit form for one location, with assigned nutritionists and all other
        /// nutritionists in separate lists, plus one locale entry per language.
        /// </summary>
        public ActionResult EditLocation(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var location = _onlineNutritionistService.GetLocationById(id);
            // An unknown id sends the user back to the list instead of showing an empty form.
            if (location == null)
                return RedirectToAction("LocationsList");

            var model = new LocationModel
            {
                Id = location.Id,
                Name = location.Name,
                Address = location.Address,
                PhoneNumber = location.PhoneNumber,
                Schedule = location.Schedule,
                Enabled = location.Enabled,
                CreatedOn = _dateTimeHelper.ConvertToUserTime(location.CreatedOnUtc, DateTimeKind.Utc).ToString("dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture),
                AvailableOnlineNutritionists = _onlineNutritionistService.GetAllOnlineNutritionists().Select(x => new OnlineNutritionistModel
                {
                    Id = x.Id,
                    CustomerFirstName = x.FirstName,
                    CustomerLastName = x.LastName,
                    Active = x.Active,
                }).ToList(),
                AssignedOnlineNutritionists = _onlineNutritionistService.GetOnlineNutritionistsByLocationId(id).Select(x => new OnlineNutritionistModel
                {
                    Id = x.Id,
                    CustomerFirstName = x.FirstName,
                    CustomerLastName = x.LastName,
                    Active = x.Active,
                }).ToList()
            };

            // Takes assigned nutritionists out of the available list so each appears on one side
            // only. Except matches items through OnlineNutritionistModel's own equality.
            model.AvailableOnlineNutritionists = model.AvailableOnlineNutritionists.Except(model.AssignedOnlineNutritionists).ToList();

            // Fills each language's locale entry with the location's stored value for that
            // language.
            AddLocales(_languageService, model.Locales, (locale, langaugeId) =>
            {
                locale.Name = location.GetLocalized(x => x.Name, langaugeId, false, false);
                locale.Address = location.GetLocalized(x => x.Address, langaugeId, false, false);
                locale.PhoneNumber = location.GetLocalized(x => x.PhoneNumber, langaugeId, false, false);
                locale.Schedule = location.GetLocalized(x => x.Schedule, langaugeId, false, false);
            });

            return View(model);
        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        public ActionResult EditLocation(LocationModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var location = _onlineNutritionistService.GetLocationById(model.Id);
            if (location == null)
                return RedirectToAction("LocationsList");

            if (ModelState.IsValid)
            {
                // Plain fields are copied only when the model is valid. An invalid model skips
                // every change and redisplays the posted form.
                location.Name = model.Name;
                location.Address = model.Address;
                location.PhoneNumber = model.PhoneNumber;
                location.Schedule = model.Schedule;
                location.Enabled = model.Enabled;

                string error = "";
                // Current links are read before they are cleared further down; they are the
                // baseline for working out removals.
                var oldOnlineNutritionistsIds = location.OnlineNutritionistLocations.Select(x => x.OnlineNutritionistId).ToList();
                // Removed ids are those linked now but not selected. For example, old {1,2,3} with
                // selected {2,4} gives removed {1,3}.
                var removedOnlineNutritionistsIds = oldOnlineNutritionistsIds.Except(model.AssignedOnlineNutritionistsSelectedIds).ToList();
                // Collects removed nutritionists that must stay linked; they are added back when
                // the links are rebuilt.
                List<int> keptOnlineNutritionistIds = new List<int>();

                // The face-to-face session type is looked up by the enum's name and used below in
                // the removal test and in pruning session types.
                var faceToFaceSessionTypeDb = _onlineNutritionistService.GetOnlineNutritionistSessionTypeByName(ConsultationType.FaceToFace.ToString());

                foreach (var nutritionistId in removedOnlineNutritionistsIds)
                {
                    var onlineNutritionistTreatmentCourses = _onlineNutritionistService.GetAllOnlineNutritionistTreatmentCoursesByOnlineNutritionistId(nutritionistId);

                    // The removal goes ahead only if at least one active consultation course has
                    // no default location (or a default elsewhere while also listing this
                    // location), and has a face-to-face or unset default session type. If no
                    // active consultation course qualifies, including when there are none, the
                    // nutritionist is kept and an error is set.
                    if (!onlineNutritionistTreatmentCourses.Where(x => x.Active && x.MedicalServiceTypeId.GetValueOrDefault() == (int)MedicalServiceTypeEnum.Consultation).All(
                    x =>
                    {
                        return !(((x.DefaultLocationId == 0 || x.DefaultLocationId == null) ||
                                (x.DefaultLocationId != 0 && x.DefaultLocationId != location.Id && x.TreatmentCourseLocations.Any(y => y.TreatmentCourse == x && y.LocationId == location.Id)))
                                && (x.DefaultSessionTypeId == 0 || x.DefaultSessionTypeId == null || x.DefaultSessionTypeId == faceToFaceSessionTypeDb.Id));
                    }))
                    {
                        // Only courses whose default location is this location are changed. Each
                        // loses its link to this location.
                        foreach (var nutritionistTreatmentCourse in onlineNutritionistTreatmentCourses.Where(x => x.DefaultLocationId == location.Id))
                        {
                            nutritionistTreatmentCourse.TreatmentCourseLocations = nutritionistTreatmentCourse.TreatmentCourseLocations.Where(x => x.LocationId != location.Id).ToList();

                            // With no locations left, a course can no longer run face to face, so
                            // its face-to-face session types are dropped.
                            if (!nutritionistTreatmentCourse.TreatmentCourseLocations.Any())
                            {
                                nutritionistTreatmentCourse.TreatmentCourseSessionTypes = nutritionistTreatmentCourse.TreatmentCourseSessionTypes.Where(x => x.SessionTypeId != faceToFaceSessionTypeDb.Id).ToList();
                                // After the filter above, every remaining entry is
                                // non-face-to-face, so the course is deactivated exactly when no
                                // session types are left.
                                if (!nutritionistTreatmentCourse.TreatmentCourseSessionTypes.Any(x => x.SessionTypeId != faceToFaceSessionTypeDb.Id))
                                {
                                    nutritionistTreatmentCourse.Active = false;
                                }
                            }

                            // Each course in this loop is saved on its own, whether or not it was
                            // deactivated.
                            _onlineNutritionistService.UpdateOnlineNutritionistTreatmentCourse(nutritionistTreatmentCourse);
                        }

                    }
                    else
                    {
                        // The nutritionist stays linked. The single error message is overwritten
                        // on each blocked removal, so one notification covers any number of them.
                        keptOnlineNutritionistIds.Add(nutritionistId);
                        error = _localizationService.GetResource("Admin.OnlineNutritionist.RemoveFromLocation.LastConsultationService.Error");
                    }
                }


                // Links are rebuilt from scratch from the selected ids plus the kept ones. Kept
                // ids come from the removed set, which already excludes the selected ids, so no id
                // is added twice.
                location.OnlineNutritionistLocations.Clear();
                foreach(var onlineNutritionistId in ((model.AssignedOnlineNutritionistsSelectedIds).Concat(keptOnlineNutritionistIds)).ToList())
                {
                    location.OnlineNutritionistLocations.Add(new OnlineNutritionistLocation
                    {
                        LocationId = location.Id,
                        OnlineNutritionistId = onlineNutritionistId
                    });
                }
                _onlineNutritionistService.UpdateLocation(location);

                // Localized values are saved after the location itself has been updated.
                UpdateLocalesLocation(location, model);

                // A partly blocked update still saves and redirects, but shows the error instead
                // of the success message.
                if(string.IsNullOrEmpty(error))
                {
                    SuccessNotification(_localizationService.GetResource("Admin.OnlineNutritionist.Location.Updated"));
                }
                else
                {
                    ErrorNotification(error);
                }

                if (continueEditing)
                    return RedirectToAction("EditLocation", new { id = location.Id });

                return RedirectToAction("LocationsList");
            }

            return View(model);
        }

        /// <summary>
        /// GET endpoint returning JSON about which of the given doctors have services at a
        /// location.
        /// </summary>
        [AcceptVerbs(HttpVerbs.Get)]
        public ActionResult CheckIfDoctorHasServicesInLocation(int locationId, int[] doctorsIds)
        {
            // A zero location or an empty or missing doctor list returns a failure. Its fields are
            // lowercase "success" and "message", while the success reply uses "Success".
            if (locationId == 0 || doctorsIds == null || doctorsIds.Length == 0)
            {
                return Json(new { success = false, message = _localizationService.GetResource("Admin.Locations.CheckIfLocationIsOnService.Error") }, JsonRequestBehavior.AllowGet);
            }

            // Both service checks get the same doctor ids, each as its own list. AllowGet is
            // needed because MVC refuses JSON for GET requests by default.
            return Json(new
            {
                DoctorsWithServices = _onlineNutritionistService.CheckIfDoctorsHaveServicesInLocation(locationId, doctorsIds.ToList()),                
                DoctorsWithOnlyOneActiveConsultationService = _onlineNutritionistService.CheckIfDoctorsHaveOnlyOneActiveConsultationMedicalService(locationId, doctorsIds.ToList()),
                Success = true
            }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Marked NonAction so it cannot be reached as a route. It is only called from the edit
        /// POST.
        /// </summary>
        [NonAction]
        protected virtual void UpdateLocalesLocation(Location location, LocationModel model)
        {
            // For each posted language, all four localizable fields are saved, including empty
            // ones.
            foreach (var localized in model.Locales)
            {
                _localizedEntityService.SaveLocalizedValue(location,
                                                               x => x.Name,
                                                               localized.Name,
                                                               localized.LanguageId);
                _localizedEntityService.SaveLocalizedValue(location,
                                                               x => x.Address,
                                                               localized.Address,
                                                               localized.LanguageId);
                _localizedEntityService.SaveLocalizedValue(location,
                                                               x => x.PhoneNumber,
                                                               localized.PhoneNumber,
                                                               localized.LanguageId);
                _localizedEntityService.SaveLocalizedValue(location,
                                                               x => x.Schedule,
                                                               localized.Schedule,
                                                               localized.LanguageId);
            }
        }

        #region Show by
        /// <summary>
        /// Shows the filter page, filling both status dropdowns from their enums.
        /// </summary>
        public ActionResult ShowByList()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var model = new OnlineNutritionistShowByListModel();

            // Each option shows the enum member's name and posts its integer value.
            model.AvailableDeleteStatuses = Enum.GetValues(typeof(OnlineNutritionistDeletedStatus))
                .Cast<OnlineNutritionistDeletedStatus>().Select(v => new SelectListItem { Text = v.ToString(), Value = ((int)v).ToString() }).ToList();
            model.AvailableEnabledStatuses = Enum.GetValues(typeof(OnlineNutritionistEnabledStatus))
                .Cast<OnlineNutritionistEnabledStatus>().Select(v => new SelectListItem { Text = v.ToString(), Value = ((int)v).ToString() }).ToList();

            return View(model);
        }

        /// <summary>
        /// Grid data source for the show-by list, filtered by dates, names and the two statuses.
        /// </summary>
        [HttpPost]
        public ActionResult ShowByListGrid(DataSourceRequest command, OnlineNutritionistShowByListModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            // Dates are entered in the user's time zone and converted to UTC to match the stored
            // creation times.
            DateTime? startDate = model.StartDate == null ? null : (DateTime?)_dateTimeHelper.ConvertToUtcTime(model.StartDate.Value, _dateTimeHelper.CurrentTimeZone);
            // The end date is pushed to the start of the next day so the chosen end day is
            // covered. For example, an end of the 10th becomes midnight on the 11th, converted to
            // UTC.
            DateTime? endDate = model.EndDate == null ? null : (DateTime?)_dateTimeHelper.ConvertToUtcTime(model.EndDate.Value, _dateTimeHelper.CurrentTimeZone).AddDays(1);

            // The grid's page number counts from 1 and the service's from 0, so grid page 1 asks
            // for page 0.
            var items = _onlineNutritionistService.GetAllOnlineNutritionistShowBys(startDate, endDate, model.PublicName, model.SystemName, model.Deleted, model.Enabled,
                command.Page - 1, command.PageSize);
            // Total is the full match count from the paged result, not the size of this page, so
            // the grid can show its page count.
            var gridModel = new DataSourceResult
            {
                Data = items.Select(x =>
                {
                    // Creation time is converted from UTC to the user's time zone for display.
                    return new OnlineNutritionistShowByModel
                    {
                        Id = x.Id,
                        SystemName = x.SystemName,
                        PublicName = x.PublicName,
                        DisplayOrder = x.DisplayOrder,
                        Deleted = x.Deleted,
                        Enabled = x.Enabled,
                        CreatedDate = _dateTimeHelper.ConvertToUserTime(x.CreatedOnUtc, DateTimeKind.Utc),
                    };
                }),
                Total = items.TotalCount,
            };

            // Returned without AllowGet, which is fine because the action only accepts POST.
            return new JsonResult
            {
                Data = gridModel
            };
        }

        /// <summary>
        /// Shows an empty create form for a new show-by option.
        /// </summary>
        public ActionResult CreateShowBy()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var model = new OnlineNutritionistShowByModel();
            PrepareShowByModel(model, null);

            return View(model);
        }

        /// <summary>
        /// Creates a show-by option, then goes to its edit page or back to the list depending on
        /// continueEditing.
        /// </summary>
        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult CreateShowBy(OnlineNutritionistShowByModel model, bool continueEditing, FormCollection form)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();
            // Both name checks run, so both messages can appear together. Each adds a model error
            // that makes the state invalid and shows a notification.
            if (string.IsNullOrWhiteSpace(model.SystemName))
            {
                ModelState.AddModelError("", "System name must not be empty!");
                ErrorNotification("System name must not be empty!", false);
            }
            if (string.IsNullOrWhiteSpace(model.PublicName))
            {
                ModelState.AddModelError("", "Public name must not be empty");
                ErrorNotification("Public name must not be empty", false);
            }
            if (ModelState.IsValid)
            {
                // New options always start undeleted and stamped with the current UTC time.
                var showByDb = new OnlineNutritionistShowBy
                {
                    SystemName = model.SystemName,
                    PublicName = model.PublicName,
                    DisplayOrder = model.DisplayOrder,
                    Enabled = model.Enabled,
                    Deleted = false,
                    CreatedOnUtc = DateTime.UtcNow
                };

                _onlineNutritionistService.InsertOnlineNutritionistShowBy(showByDb);

                SuccessNotification("Show by option has been successfully added!");

                if (continueEditing)
                {
                    //selected tab
                    SaveSelectedTabName();

                    // The redirect uses the Id the inserted entity holds after
                    // InsertOnlineNutritionistShowBy.
                    return RedirectToAction("EditShowBy", new { id = showByDb.Id });
                }
                else
                    return RedirectToAction("ShowByList");
            }

            //If we got this far, something failed, redisplay form
            PrepareShowByModel(model, null);
            // Reached only on failed validation; the model is prepared again before the form is
            // redisplayed with its errors.
            return View(model);
        }
        #endregion
    }
}
