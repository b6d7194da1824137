/*
 * Handles the POST of the online nutritionist edit form. It first checks the input and adds every
 * failed rule to ModelState, so all messages are shown together. When the form turns the profile
 * inactive and the input is valid, it cancels the nutritionist's future appointments. It then
 * copies the form onto the stored entity: it records consultation duration history and clears
 * scheduled intervals, compares session type mappings, updates URL slugs, rebuilds locations and
 * languages, and saves the linked customer account and medical assistant. If validation fails or
 * an exception is thrown, it rebuilds the model's lists and shows the form again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using System.Globalization;
using System.IO;
using Albelio.Admin.Extensions;
using Albelio.Admin.Models.Common;
using Albelio.Admin.Models.OnlineNutritionists;
using Albelio.Core;
using Albelio.Core.Domain;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Companies;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Doctors;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Seo;
using Albelio.Services.Common;
using Albelio.Services.Customers;
using Albelio.Services.Directory;
using Albelio.Services.Doctors;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Media;
using Albelio.Services.OnlineNutritionists;
using Albelio.Services.Security;
using Albelio.Services.Seo;
using Albelio.Web.Framework.Controllers;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.MedicalAssistants;
using Albelio.Services.MedicalAssistants;
using Albelio.Services.Companies;
using Albelio.Core.Domain.Stores;
using Albelio.Core.Domain.AvailabilitiesSystem;
using Albelio.Services.Consultations;

namespace Albelio.Admin.Controllers
{
    public partial class OnlineNutritionistController : BaseAdminController
    {
        #region Methods

        /// <summary>
        /// The save-continue form button sets continueEditing, which selects where the successful
        /// save redirects.
        /// </summary>
        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult EditOnlineNutritionist(OnlineNutritionistDetailsModel model, bool continueEditing)
        {
            // The permission check runs before any data is loaded, so an unauthorised user reaches
            // no lookup or write.
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
            {
                return AccessDeniedView();

            }

            var onlineNutritionist = _onlineNutritionistService.GetOnlineNutritionistById(model.Id);
            // An unknown id sends the user back to the list without an error message.
            if (onlineNutritionist == null)
                return RedirectToAction("List");

            // Session types used by any of the nutritionist's treatment courses must stay
            // selected, whether or not the profile is active. For example, if a course maps to
            // session type 5 and 5 is missing from the selected ids, an error is added.
            var onlinePractitionerTreatmentCourses = _onlineNutritionistService.GetAllOnlineNutritionistTreatmentCoursesByOnlineNutritionistId(onlineNutritionist.Id);
            var onlinePractitionerTreatmentCoursesIds = onlinePractitionerTreatmentCourses.Select(x => x.Id);
            var availableOnlinePractitionerSessionTypes = _onlineNutritionistService.GetTreatmentCourseSessionTypeMaps(onlinePractitionerTreatmentCoursesIds);
            if (availableOnlinePractitionerSessionTypes.Any(x => !model.SelectedOnlineNutritionistSessionTypeIds.Contains(x.SessionTypeId)))
            {
                ModelState.AddModelError(string.Empty, _localizationService.GetResource("admin.onlinenutritionist.edit.error.sessiontypes.alreadyused"));
            }

            // Spoken languages are required only when the setting is enabled and the profile is to
            // be active. Otherwise an empty selection is filled with a default language during the
            // save.
            if (model.SelectedLanguagesIds.Count == 0 && _onlinePractitionerSettings.ChooseSpokenLanguagesEnabled && model.Active)
            {
                ModelState.AddModelError(string.Empty, _localizationService.GetResource("Admin.OnlineNutritionist.Language.SpokenLanguage.Error"));
            }

            // The rules in this block apply only when the posted profile is active. An inactive
            // profile can be saved without topics, courses, an About text or a picture.
            if (model.Active)
            {
                // A page of size 1 is enough here, because the code only checks that at least one
                // topic mapping exists.
                var topicMappings = _onlineNutritionistService.GetOnlineNutritionistTopicMappings(model.Id, 0, 1);
                if (!(topicMappings.Count > 0))
                    ModelState.AddModelError(string.Empty, _localizationService.GetResource("admin.onlinenutritionist.edit.error.topics"));

                // This check uses the courses already stored for the nutritionist, and at least
                // one of them must be a consultation.
                var treatmentCourses = _onlineNutritionistService.GetAllOnlineNutritionistTreatmentCoursesByOnlineNutritionistId(model.Id);
                if (!treatmentCourses.Any(ms => ms.MedicalServiceTypeId == (int)MedicalServiceTypeEnum.Consultation)) // no consultation
                {
                    ModelState.AddModelError(string.Empty, _localizationService.GetResource("admin.onlinenutritionist.edit.error.services"));
                }

                if (string.IsNullOrEmpty(model.About))
                {
                    ModelState.AddModelError(string.Empty, _localizationService.GetResource("admin.onlinenutritionist.edit.error.about"));
                }

                // A PictureId of 0 means no picture has been chosen.
                if (model.PictureId == 0)
                {
                    ModelState.AddModelError(string.Empty, _localizationService.GetResource("admin.onlinenutritionist.edit.error.picture"));
                }

                if (!model.SelectedOnlineNutritionistSessionTypeIds.Any())
                {
                    ModelState.AddModelError(string.Empty, _localizationService.GetResource("admin.onlinenutritionist.edit.error.sessiontypes"));
                }

                // The company's MobilePay folder name must match a directory under ~/Mobilpay on
                // the server.
                if (model.CompanyId != 0)
                {
                    Company company = _companyService.GetCompanyById(model.CompanyId);
                    if (!Directory.Exists(Server.MapPath(string.Format("~/Mobilpay/" + company.MobilePayFolderName))))
                    {
                        ModelState.AddModelError(string.Empty, _localizationService.GetResource("admin.onlinenutritionist.edit.error.company.nofolder"));
                    }
                }

                if (model.Experience < 0)
                {
                    ModelState.AddModelError(string.Empty, _localizationService.GetResource("admin.onlinenutritionist.edit.error.experience.negative"));
                }
            }

            // A change of one-off consultation duration must take effect on a Monday. This check
            // runs whether the profile is active or not.
            if (model.OneOffConsultationDuration != onlineNutritionist.OneOffConsultationDuration
                && model.SelectedDateForChangingIntervalDuration.DayOfWeek != DayOfWeek.Monday)
            {
                ModelState.AddModelError(string.Empty,
                        _localizationService.GetResource("Admin.OnlineNutritionist.Edit.ChangeIntervalDuration.InvalidDate"));
            }

            // Appointments are cancelled only after all validation has passed, so a rejected form
            // leaves them untouched. Each cancellation with a message becomes a success or error
            // notification. A failed cancellation does not stop the loop or the save that follows.
            if (ModelState.IsValid && !model.Active && _doctorService.OnlineNutritionistHasFutureAppointments(onlineNutritionist.Id))
            {
                // The cancel reason is taken from the ByDoctor status description and localized in
                // the default admin language.
                var cancelComment = _localizationService.GetResource(ConsultationStatus.ByDoctor.GetDescription(), _localizationSettings.DefaultAdminLanguageId, true, "");
                var appointments = _doctorService.GetFutureAppointmentsIncludingCurrentDayByOnlineNutritionistId(onlineNutritionist.Id);
                foreach (var a in appointments)
                {
                    var response = _consultationService.CancelConsultationByAdmin(a, ConsultationStatus.ByDoctor, cancelComment, false, ConsultationStatus.ByDoctor.GetDescription());

                    if (!string.IsNullOrEmpty(response.Message))
                    {
                        if (response.Success)
                        {
                            SuccessNotification(response.Message);
                        }
                        else
                        {
                            ErrorNotification(response.Message);
                        }
                    }
                }
            }

            if (ModelState.IsValid)
            {
                try
                {
                    var oldSessionsTypesIds = new List<int>();
                    // Names are lower-cased and then title-cased under the current culture. For
                    // example, "ANA maria" becomes "Ana Maria".
                    TextInfo textInfo = CultureInfo.CurrentCulture.TextInfo;
                    onlineNutritionist.FirstName = textInfo.ToTitleCase(model.FirstName.ToLower());
                    onlineNutritionist.LastName = textInfo.ToTitleCase(model.LastName.ToLower());
                    onlineNutritionist.ProfessionalTitleId = model.ProfessionalTitleId;
                    onlineNutritionist.VideoLink = model.VideoLink;
                    // The stored street address comes from a customer attribute, or an empty
                    // string when it is absent, and is compared with the posted address to detect
                    // a change.
                    var streetAddress = (onlineNutritionist.Customer.GetAttribute<string>(SystemCustomerAttributeNames.StreetAddress) ?? "");
                    // A geo lookup runs when the service is active and either a coordinate is
                    // missing or the address has changed. In every other case the posted
                    // coordinates are stored as they are.
                    if (_onlinePractitionerSettings.GeoLookupServiceActive && (!model.Latitude.HasValue || !model.Longitude.HasValue || streetAddress.CompareTo(model.Address) != 0))
                    {
                        string address = String.Format(model.Address + ", " + model.City + ", " + model.County + ", " + model.ZipCode + ", " + model.Country);
                        GeoLookupCoordinates coordinates = _geoLookupService.LookupGeoCoordinatesByAddressOrIp(address);
                        onlineNutritionist.Latitude = coordinates.Latitude;
                        onlineNutritionist.Longitude = coordinates.Longitude;
                    }
                    else
                    {
                        onlineNutritionist.Latitude = model.Latitude;
                        onlineNutritionist.Longitude = model.Longitude;
                    }
                    onlineNutritionist.PictureId = model.PictureId;
                    onlineNutritionist.SignaturePictureId = model.SignaturePictureId;
                    onlineNutritionist.Experience = model.Experience;
                    // The short description is stored in upper case. A null value stays null.
                    onlineNutritionist.SmallDescription = model.SmallDescription?.ToUpper();
                    onlineNutritionist.About = model.About;

                    // The model is compared with the stored duration here, before the assignment
                    // that follows this block overwrites it.
                    if (model.OneOffConsultationDuration != onlineNutritionist.OneOffConsultationDuration)
                    {
                        // When a first available change date exists, the old duration is recorded
                        // as valid until the day before the chosen Monday. For example, a change
                        // on Monday the 10th gives ValidUntil the 9th. If the latest history entry
                        // already ends on that day, no second row is added.
                        if (model.FirstAvailableDateForChangingIntervalDuration != null)
                        {
                            var latestHistoryDate = _onlineNutritionistService.GetLatestIntervalDurationHistoryDate(onlineNutritionist.Id);
                            if (model.SelectedDateForChangingIntervalDuration.AddDays(-1) != latestHistoryDate)
                            {
                                // When no duration was stored, the history row records
                                // ONE_OFF_CONSULTATION_DURATION_DEFAULT as the old value.
                                _onlineNutritionistService.InsertOnlineNutritionistOneOffConsultationDuration(
                                    new OnlineNutritionistOneOffConsultationDuration
                                    {
                                        OnlineNutritionistId = onlineNutritionist.Id,
                                        OldOneOffConsultationDuration = onlineNutritionist.OneOffConsultationDuration ?? ONE_OFF_CONSULTATION_DURATION_DEFAULT,
                                        ValidUntil = model.SelectedDateForChangingIntervalDuration.AddDays(-1),
                                        ChangedOnUtc = DateTime.UtcNow,
                                        ChangedBy = _workContext.CurrentCustomer.Id
                                    });
                            }

                            // Scheduled appointment intervals from the chosen date onward are
                            // deleted so they can be rebuilt with the new duration.
                            _doctorService.DeleteDoctorScheduledAppointmentIntervalsFromDate(
                                            model.SelectedDateForChangingIntervalDuration,
                                            onlineNutritionist.Id);
                        }
                        else
                        {
                            // Without an available change date, intervals are deleted from
                            // DateTime.MinValue with the extra flag set.
                            _doctorService.DeleteDoctorScheduledAppointmentIntervalsFromDate(DateTime.MinValue, onlineNutritionist.Id, true);
                        }
                    }

                    onlineNutritionist.OneOffConsultationDuration = model.OneOffConsultationDuration;

                    if (!String.IsNullOrEmpty(model.FriendlySystemName))
                    {
                        onlineNutritionist.FriendlySystemName = model.FriendlySystemName;
                    }

                    // Session mappings are updated by comparing the old and new sets. For example,
                    // old {1,2} and selected {2,3} delete the mapping for 1 and insert one for 3.
                    // The mapping for 2 is untouched, so its Enabled flag and creation date are
                    // kept.
                    var specialistSessionMappings = _onlineNutritionistService.GetOnlineNutritionistSessionMappingsByNutritionistId(onlineNutritionist.Id);
                    oldSessionsTypesIds = specialistSessionMappings.Select(x => x.OnlineNutritionistSessionTypeId).ToList();

                    var sessionMappingsToDelete = specialistSessionMappings.Where(x => !model.SelectedOnlineNutritionistSessionTypeIds.Contains(x.OnlineNutritionistSessionTypeId));
                    foreach (var associatedSession in sessionMappingsToDelete)
                    {
                        _onlineNutritionistService.DeleteOnlineNutritionistSessionMapping(associatedSession);
                    }

                    var newSessionTypesIds = model.SelectedOnlineNutritionistSessionTypeIds.Where(x => !oldSessionsTypesIds.Contains(x));
                    foreach (var newSessionTypeId in newSessionTypesIds)
                    {
                        _onlineNutritionistService.InsertOnlineNutritionistSessionMapping(new OnlineNutritionistSessionMapping
                        {
                            OnlineNutritionistId = onlineNutritionist.Id,
                            OnlineNutritionistSessionTypeId = newSessionTypeId,
                            Enabled = true,
                            CreatedOnUtc = DateTime.UtcNow
                        });
                    }

                    // The value checked here, with the full name passed as the second argument,
                    // becomes both the slug and the stored friendly name.
                    model.FriendlySystemName = onlineNutritionist.ValidateSeName(model.FriendlySystemName, onlineNutritionist.FullName, true);
                    // The stored Active flag is read here, before it is overwritten. Going from
                    // active to inactive deletes the URL records, a profile that is active now
                    // saves its slug, and one that stays inactive changes nothing.
                    if (onlineNutritionist.Active && !model.Active)
                    {
                        var urlRecords = _urlRecordService.GetUrlRecordsByEntityTypeAndId(onlineNutritionist.GetUnproxiedEntityType().Name, onlineNutritionist.Id);
                        _urlRecordService.DeleteUrlRecords(urlRecords);
                    }
                    else if (model.Active)
                    {
                        _urlRecordService.SaveSlug(onlineNutritionist, model.FriendlySystemName, 0);
                    }
                    onlineNutritionist.Active = model.Active;
                    onlineNutritionist.FriendlySystemName = model.FriendlySystemName;
                    // A CompanyId of 0 means no company, so both the id and the navigation
                    // property are set to null.
                    onlineNutritionist.CompanyId = model.CompanyId == 0 ? (int?)null : model.CompanyId;
                    onlineNutritionist.Company = model.CompanyId != 0 ? _companyService.GetCompanyById(model.CompanyId) : null;
                    // The external availabilities id is stored only when the availability system
                    // is not Telemedica.
                    if (_storeInformationSettings.SpecialistAvailabilitiesSystem != SpecialistAvailabilitiesSystem.Telemedica)
                    {
                        onlineNutritionist.AvailabilitiesExternalId = model.AvailabilitiesExternalId;
                    }

                    onlineNutritionist.IsHidden = model.VisibleOnlyForImpersonatedUsers;

                    // Locations that cannot be removed are collected so they can be added back. A
                    // non-empty errorMessage turns the final notification into an error, but the
                    // save still completes.
                    List<int> removedLocationsIds = new List<int>();
                    string errorMessage = "";

                    // delete removed location FtF treatment course from specialist's catalog
                    var removedLocationsList = 
                        onlineNutritionist
                            .OnlineNutritionistLocationMapping
                            .Select(x => x.LocationId)
                            .Except(
                                model
                                    .SelectedLocationsIds)
                            .ToList();

                    // The face-to-face session type is found by the name of the enum value.
                    var faceToFaceSessionTypeDb = _onlineNutritionistService.GetOnlineNutritionistSessionTypeByName(ConsultationType.FaceToFace.ToString());
                    foreach (var removedLocationId in removedLocationsList)
                    {
                        var specialistsTreatmentCourses = _onlineNutritionistService.GetAllOnlineNutritionistTreatmentCoursesByOnlineNutritionistId(onlineNutritionist.Id);
                        // All() is true on an empty sequence. If there are no active consultation
                        // courses, or a course has no locations, the location counts as the last
                        // one and is kept. For example, with one active consultation at locations
                        // {7}, removing 7 is refused. With {7,8}, location 7 is removed from the
                        // courses.
                        bool specialistsConsultationContainsItsLocationsOnly =
                            specialistsTreatmentCourses
                                .Where(x => x.Active && x.MedicalServiceTypeId == (int)MedicalServiceTypeEnum.Consultation)
                                .All(x => x.TreatmentCourseLocations.All(t => t.LocationId == removedLocationId));
                        if (!specialistsConsultationContainsItsLocationsOnly)
                        {
                            // The removed location is stripped only from courses that offer the
                            // face-to-face session type.
                            var courses = specialistsTreatmentCourses.Where(x => x.TreatmentCourseSessionTypes.Any(y => y.SessionTypeId == faceToFaceSessionTypeDb.Id));
                            foreach (var c in courses)
                            {
                                c.TreatmentCourseLocations = c.TreatmentCourseLocations
                                    .Where(l => l.LocationId != removedLocationId)
                                    .ToList();

                                if (!c.TreatmentCourseLocations.Any())
                                {
                                    // remove the face to face type checkbox from the course
                                    c.TreatmentCourseSessionTypes = c.TreatmentCourseSessionTypes
                                             .Where(x => x.SessionTypeId != faceToFaceSessionTypeDb.Id)
                                             .ToList();

                                    // Remaining session types are 'Video chat', 'Phone' and 'Room'.
                                    // Deleting course if course doesn't have any session types.
                                    if (!c.TreatmentCourseSessionTypes.Any(y => y.SessionTypeId == 2 || y.SessionTypeId == 3 || y.SessionTypeId == 4))
                                    {
                                        c.Active = false;
                                    }
                                }
                                // Each face-to-face course is saved, even when no location was
                                // removed from it.
                                _onlineNutritionistService.UpdateOnlineNutritionistTreatmentCourse(c);
                            }
                        }
                        else
                        {
                            removedLocationsIds.Add(removedLocationId);
                            errorMessage = _localizationService.GetResource("Admin.OnlineNutritionist.RemoveFromLocation.LastConsultationService.Error");
                        }
                    }
                    // The location mappings are rebuilt from scratch from the selected ids plus
                    // the refused removals. Ids that no longer resolve to a location are dropped
                    // silently.
                    onlineNutritionist.OnlineNutritionistLocationMapping.Clear();
                    foreach (var locationId in model.SelectedLocationsIds.ToList().Concat(removedLocationsIds))
                    {
                        var location = _onlineNutritionistService.GetLocationById(locationId);
                        if(location != null)
                        {
                            onlineNutritionist.OnlineNutritionistLocationMapping.Add(new OnlineNutritionistLocation()
                            {
                                OnlineNutritionistId = onlineNutritionist.Id,
                                LocationId = locationId
                            });
                        }
                    }

                    // The language mappings are rebuilt from scratch. Unknown language ids are
                    // skipped.
                    onlineNutritionist.OnlineNutritionistLanguageMapping.Clear();
                    foreach (var languageId in model.SelectedLanguagesIds)
                    {
                        var language = _doctorService.GetLanguageById(languageId);
                        if (language != null)
                        {
                            onlineNutritionist.OnlineNutritionistLanguageMapping.Add(new OnlineNutritionistLanguage()
                            {
                                OnlineNutritionistId = onlineNutritionist.Id,
                                LanguageId = languageId
                            });
                        }
                    }
                    // An empty selection can reach this point only when the spoken-language rule
                    // did not apply. The fallback is the language whose Code equals the
                    // UniqueSeoCode of the default admin language, and it is also added to the
                    // model.
                    if (!model.SelectedLanguagesIds.Any())
                    {
                        /* Default language based on default Admin language */
                        List<LanguageNomenclator> allLanguages = _doctorService.GetAllLanguages();
                        string defaultLanguageUniqueSeoCode = _languageService.GetLanguageById(_localizationSettings.DefaultAdminLanguageId)?.UniqueSeoCode;
                        var defaultLanguage = allLanguages.FirstOrDefault(x => x.Code == defaultLanguageUniqueSeoCode);
                        if (defaultLanguage != null)
                            model.SelectedLanguagesIds.Add(defaultLanguage.Id);
                        LanguageNomenclator language = defaultLanguage != null ? _doctorService.GetLanguageById(defaultLanguage.Id) : null;
                        if (language != null)
                        {
                            onlineNutritionist.OnlineNutritionistLanguageMapping.Add(new OnlineNutritionistLanguage()
                            {
                                OnlineNutritionistId = onlineNutritionist.Id,
                                LanguageId = defaultLanguage.Id
                            });
                        }

                    }

                    // One update stores the copied fields and both rebuilt mapping collections.
                    // Locales and generic attributes are saved after it.
                    _onlineNutritionistService.UpdateOnlineNutritionist(onlineNutritionist);

                    //locales
                    UpdateLocalesOnlineNutritionistDetails(onlineNutritionist, model);

                    // online practitioner generic attributes
                    var customer = onlineNutritionist.Customer;
                    SaveOnlineNutritionistGenericAttributes(customer, model);

                    // The customer account gets the names as posted, without the title-casing
                    // applied to the nutritionist.
                    if (onlineNutritionist.Customer != null)
                    {
                        customer.FirstName = model.FirstName;
                        customer.LastName = model.LastName;

                        customer.Email = model.CustomerEmail;
                        customer.Enabled2FA = model.Enabled2FA;

                        // The account is locked only when it is not locked yet and unlocked only
                        // when it is locked. In every other case the lockout date and
                        // FailedLoginCount stay unchanged.
                        if (model.IsLockedOutAccount && !customer.LockedOutOnUtc.HasValue)
                        {
                            // Locking doctor account for 100 years.
                            var utcNow = DateTime.UtcNow;
                            var toDateUtc = utcNow.AddYears(100);

                            customer.LockedOutOnUtc = toDateUtc;
                            customer.FailedLoginCount = model.FailedLoginCount;

                            //activity log
                            _customerActivityService.InsertActivity("Account.LockedByAdmin", _localizationService.GetResource("ActivityLog.Account.LockedByAdmin"), customer.Id, customer.Email);
                        }
                        else if (!model.IsLockedOutAccount && customer.LockedOutOnUtc.HasValue)
                        {
                            customer.FailedLoginCount = model.FailedLoginCount;
                            customer.LockedOutOnUtc = null;

                            //activity log
                            _customerActivityService.InsertActivity("Account.UnlockedByAdmin", _localizationService.GetResource("ActivityLog.Account.UnlockedByAdmin"), customer.Id, customer.Email);
                        }

                        _customerService.UpdateCustomer(customer);
                    }

                    // The object is built only from the form's assistant fields and the
                    // nutritionist id, and is then passed to the update call.
                    var updatedMedicalAssistant = new MedicalAssistant
                    {
                        FirstName = model.MedicalAssistant.FirstName,
                        LastName = model.MedicalAssistant.LastName,
                        Email = model.MedicalAssistant.Email,
                        Phone = model.MedicalAssistant.Phone,
                        OnlineNutritionistId = onlineNutritionist.Id
                    };

                    _medicalAssistantService.UpdateMedicalAssistant(updatedMedicalAssistant);

                    // A success message is shown unless a location removal was refused.
                    if (String.IsNullOrEmpty(errorMessage))
                    {
                        SuccessNotification(_localizationService.GetResource("Admin.NewPractitioner.SuccessfullyUpdated"));
                    }
                    else
                    {
                        ErrorNotification(errorMessage);
                    }
                    // When continuing to edit, the selected tab is stored before redirecting back
                    // to this nutritionist's edit page.
                    if (continueEditing)
                    {
                        //selected tab
                        SaveSelectedTabName();

                        return RedirectToAction("EditOnlineNutritionist", new { id = onlineNutritionist.Id });
                    }
                    return RedirectToAction("List");

                }
                catch (Exception ex)
                {
                    // The exception message is shown and control falls through to redisplay the
                    // form.
                    ErrorNotification(ex.Message, false);
                }
            }

            // This is reached after validation errors or an exception. The model's lists are
            // rebuilt before the view is rendered.
            PrepareOnlineNutritionistModel(model, onlineNutritionist, true);
            return View(model);
        }

        #endregion
    }
}
