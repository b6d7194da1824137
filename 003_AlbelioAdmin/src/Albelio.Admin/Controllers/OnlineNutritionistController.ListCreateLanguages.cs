/*
 * Serves the admin pages for listing, creating and impersonating online nutritionists, plus the
 * language nomenclator and the ordering of treatment courses. The List action builds filter
 * dropdowns in which an "All" item with value 0 comes first. The grid action reads those filters
 * and treats 0 as no filter. Creation goes through a GET that rejects customers who are already
 * nutritionists, then a POST that inserts an inactive nutritionist and saves it a second time
 * after slug and geo data are resolved. Language actions wrap the doctor service's language
 * methods. The move actions swap DisplayOrder values between neighbouring courses.
 */
using Albelio.Admin.Extensions;
using Albelio.Core;
using Albelio.Core.Domain;
using Albelio.Core.Domain.AvailabilitiesSystem;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.MedicalAssistants;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.Common;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.Security;
using Albelio.Services.Seo;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using Albelio.Web.Framework.Mvc;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Albelio.Admin.Controllers
{
    public partial class OnlineNutritionistController : BaseAdminController
    {
        #region Methods

        #region Doctor + Nutritionist formfields

        /// <summary>
        /// Swaps display order with the next course of the same nutritionist. For example, current
        /// 3 and next 5 become 5 and 3.
        /// </summary>
        [HttpPost]
        public ActionResult MoveDoctorTreatmentCourseDown(int treatmentCourseId, int onlineNutritionistId)
        {
            try
            {
                var currentTreatmentCourse = _onlineNutritionistService.GetOnlineNutritionistTreatmentCourseById(treatmentCourseId);
                var nextTreatmentCourse =
                    _onlineNutritionistService.GetNextOnlineNutritionistTreatmentCourseById(treatmentCourseId, onlineNutritionistId, currentTreatmentCourse.DisplayOrder);

                // The original order is kept in aux because the first assignment overwrites it.
                var aux = currentTreatmentCourse.DisplayOrder;
                currentTreatmentCourse.DisplayOrder = nextTreatmentCourse.DisplayOrder;
                nextTreatmentCourse.DisplayOrder = aux;

                _onlineNutritionistService.UpdateOnlineNutritionistTreatmentCourse(currentTreatmentCourse);
                _onlineNutritionistService.UpdateOnlineNutritionistTreatmentCourse(nextTreatmentCourse);

                // The result is returned as JSON: true after both updates, false when any
                // exception is thrown in the try block.
                return Json(new { Result = true });
            }
            catch
            {
                return Json(new { Result = false });
            }
        }

        /// <summary>
        /// This mirrors the move-down action, but swaps with the previous course by display order.
        /// </summary>
        [HttpPost]
        public ActionResult MoveDoctorTreatmentCourseUp(int treatmentCourseId, int onlineNutritionistId)
        {
            try
            {
                var currentTreatmentCourse = _onlineNutritionistService.GetOnlineNutritionistTreatmentCourseById(treatmentCourseId);
                var previousTreatmentCourse =
                    _onlineNutritionistService.GetPreviousOnlineNutritionistTreatmentCourseById(treatmentCourseId, onlineNutritionistId, currentTreatmentCourse.DisplayOrder);

                // The original order is held in aux so the two values can be swapped.
                var aux = currentTreatmentCourse.DisplayOrder;
                currentTreatmentCourse.DisplayOrder = previousTreatmentCourse.DisplayOrder;
                previousTreatmentCourse.DisplayOrder = aux;

                _onlineNutritionistService.UpdateOnlineNutritionistTreatmentCourse(currentTreatmentCourse);
                _onlineNutritionistService.UpdateOnlineNutritionistTreatmentCourse(previousTreatmentCourse);

                return Json(new { Result = true });
            }
            catch
            {
                // Any exception in the lookup, swap or updates is returned as Result false instead
                // of an error page.
                return Json(new { Result = false });
            }
        }

        #endregion

        #region Language Nomenclator

        /// <summary>
        /// Renders the shared nomenclator view with an empty filter model. Its grid rows come from
        /// DoctorLanguageNomenclatorList.
        /// </summary>
        public ActionResult LanguageNomenclatorList()
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageLanguages))
                return AccessDeniedView();

            var model = new Albelio.Admin.Models.OnlineNutritionists.OnlineNutritionistLanguageListModel();

            return View("../LanguageNomenclator/LanguageNomenclatorList", model);
        }

        [HttpPost]
        public ActionResult DoctorLanguageNomenclatorList(DataSourceRequest command,
            Albelio.Admin.Models.OnlineNutritionists.OnlineNutritionistLanguageListModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageLanguages))
                return AccessDeniedView();

            // Grid pages are 1-based, while the search takes a 0-based page index.
            var items = _doctorService.GetAllLanguagesSearch(model.LanguageName,
                model.LanguageCode, command.Page - 1, command.PageSize);

            var result = new DataSourceResult
            {
                Data = items.Select(x =>
                {
                    var itemModel = x.ToModel();
                    // Each row shows the language name localized for the current context rather
                    // than the raw stored name.
                    itemModel.LanguageName = x.GetLocalized(l => l.Name);
                    return itemModel;
                }),
                Total = items.TotalCount
            };

            return new JsonResult
            {
                Data = result
            };
        }

        public ActionResult EditLanguage(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageLanguages))
                return AccessDeniedView();

            // An unknown id redirects to the list without a notification.
            var language = _doctorService.GetLanguageById(id);
            if (language == null)
                //No language found with the specified id
                return RedirectToAction("LanguageNomenclatorList");

            //Server.ScriptTimeout is set to 300 seconds to avoid a possible timeout exception in some environments
            Server.ScriptTimeout = 300;

            var model = language.ToModel();

            //prepare model
            PrepareFlagsModel(model);

            //locales
            AddLocales(_languageService, model.Locales, (locale, languageId) =>
            {
                // Each locale entry is filled with the name stored for that language id.
                locale.LanguageName = language.GetLocalized(x => x.Name, languageId, false, false);
            });

            return View("../LanguageNomenclator/Edit", model);
        }

        /// <summary>
        /// The save-continue button chooses between returning to this edit page and the list.
        /// </summary>
        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        public ActionResult EditLanguage(Albelio.Admin.Models.OnlineNutritionists.OnlineNutritionistLanguageModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageLanguages))
                return AccessDeniedView();

            var language = _doctorService.GetLanguageById(model.Id);
            if (language == null)
                //No language found with the specified id
                return RedirectToAction("LanguageNomenclatorList");

            if (ModelState.IsValid)
            {
                // The posted values are mapped onto the loaded entity, so fields not present in
                // the model keep their stored values.
                language = model.ToEntity(language);
                _doctorService.UpdateLanguageNomenclator(language);

                UpdateLocalesOnlineNutritionistLanguage(language, model);

                SuccessNotification(_localizationService.GetResource("Admin.Configuration.Languages.Updated"));

                if (continueEditing)
                {
                    SaveSelectedTabName();
                    return RedirectToAction("EditLanguage", new { id = language.Id });
                }
                return RedirectToAction("LanguageNomenclatorList");
            }

            //prepare model
            PrepareFlagsModel(model);

            return View("../LanguageNomenclator/Edit", model);
        }

        [HttpPost]
        public ActionResult DeleteLanguage(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageLanguages))
                return AccessDeniedView();

            // Deleting an unknown id redirects without a notification.
            var language = _doctorService.GetLanguageById(id);
            if (language == null)
                return RedirectToAction("LanguageNomenclatorList");

            _doctorService.DeleteLanguageNomenclator(language);

            SuccessNotification(_localizationService.GetResource("LanguageNomenclatorList.Delete.Success"));

            return RedirectToAction("LanguageNomenclatorList");
        }

        #endregion

        /// <summary>
        /// If we get a list with the TopicIds we need Binder so we know how to manage a specific Data Type
        /// </summary>
        public ActionResult List([ModelBinder(typeof(CommaSeparatedModelBinder))] List<string> topicIds = null,
            [ModelBinder(typeof(CommaSeparatedModelBinder))] List<string> sessionIds = null)
        {
            // Query string lists of topic and session ids are split on commas by the binder and
            // used to preselect dropdown items.
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var model = new Albelio.Admin.Models.OnlineNutritionists.OnlineNutritionistListModel();
            model.AvailableActiveStatuses = EnumHelper.ToSelectListWithTranslation<OnlineNutritionistActiveStatus>(_localizationService, false);

            var availableSessionTypes = _onlineNutritionistService.GetOnlineNutritionistSessionTypes(1, 1);
            // The "All" item with value 0 is inserted first, so First() below refers to it.
            model.AvailableSessions.Insert(0,
                    new SelectListItem { Text = _localizationService.GetResource("Admin.AvailableSessions.All"), Value = "0" }
                );
            if(availableSessionTypes.Count > 0)
            {
                foreach(var sessionType in availableSessionTypes)
                {
                    model.AvailableSessions.Add(
                        new SelectListItem { Text = sessionType.Name, Value = sessionType.Id.ToString() }
                    );
                }

                // Items whose Value is among the requested ids are selected, and "All" is then
                // deselected even if "0" was requested.
                if (sessionIds != null && sessionIds.Any())
                {
                    foreach (var sessionId in model.AvailableSessions.Where(os => sessionIds.Contains(os.Value)))
                        sessionId.Selected = true;

                    // This deselection runs only when at least one session type exists and ids
                    // were passed.
                    model.AvailableSessions.First().Selected = false;
                }
            }

            var availableTopics = _onlineNutritionistService.GetOnlineNutritionistTopics(false);
            model.AvailableTopics.Insert(0,
                    new SelectListItem { Text = _localizationService.GetResource("Admin.AvailableTopics.All"), Value = "0" }
                );
            // Topics follow the same pattern as session types: "All" first, then preselection from
            // topicIds.
            if (availableTopics.Count > 0)
            {
                foreach (var topic in availableTopics)
                {
                    model.AvailableTopics.Add(
                        new SelectListItem { Text = topic.Name, Value = topic.Id.ToString() }
                    );
                }

                if (topicIds != null && topicIds.Any())
                {
                    foreach (var topicId in model.AvailableTopics.Where(os => topicIds.Contains(os.Value)))
                        topicId.Selected = true;

                    model.AvailableTopics.First().Selected = false;
                }
            }

            // Countries are added first, and "All" is then inserted at index 0.
            foreach (var country in _countryService.GetAllCountries(0, true))
                model.AvailableCountries.Add(new SelectListItem { Text = country.Name, Value = country.Id.ToString() });
            model.AvailableCountries.Insert(0, new SelectListItem { Text = _localizationService.GetResource("Admin.Countries.All"), Value = "0" });

            return View(model);
        }

        [HttpPost]
        public ActionResult NutritionistsList(DataSourceRequest command, Albelio.Admin.Models.OnlineNutritionists.OnlineNutritionistListModel model)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            // Not need to do additional-Binding as well as for Healthcare Specialists due to we have no TimeSlots
            DateTime? startDate = model.StartDate == null ? null : (DateTime?)_dateTimeHelper.ConvertToUtcTime(model.StartDate.Value, _dateTimeHelper.CurrentTimeZone);
            // One day is added to the end date so the whole end day is included. For example, an
            // end date of the 5th becomes the start of the 6th in UTC.
            DateTime? endDate = model.EndDate == null ? null : (DateTime?)_dateTimeHelper.ConvertToUtcTime(model.EndDate.Value, _dateTimeHelper.CurrentTimeZone).AddDays(1);

            // A 0 in either list means "All" and becomes a null filter.
            var topicIds = !model.TopicIds.Contains(0) ? model.TopicIds : null;
            var sessionIds = !model.SessionIds.Contains(0) ? model.SessionIds : null;


            // Grid pages are converted to the service's 0-based page index.
            var items = _onlineNutritionistService.GetAllOnlineNutritionists(startDate, endDate,
                model.CustomerFirstName, model.CustomerLastName, model.CustomerEmail, model.Company, model.CountryId,
                model.Active, topicIds, sessionIds, command.Page - 1, command.PageSize);

            var result = new DataSourceResult
            {
                Data = items.Select(x =>
                {
                    // The customer is loaded for each row. A missing customer shows "Invalid
                    // Customer" instead of an email.
                    var customer = _customerService.GetCustomerById(x.CustomerId);
                    return new Albelio.Admin.Models.OnlineNutritionists.OnlineNutritionistModel
                    {
                        Id = x.Id,
                        Active = x.Active,
                        CustomerFirstName = x.FirstName,
                        CustomerLastName = x.LastName,
                        CustomerId = x.CustomerId,
                        CustomerEmail = customer != null ? customer.Email : "Invalid Customer",
                        StartingFrom = _priceFormatter.FormatPrice(x.StartingFrom, true),
                        FixedRate = _priceFormatter.FormatPrice(x.FixedRate, true),
                        CreatedDate = _dateTimeHelper.ConvertToUserTime(x.CreatedOnUtc, DateTimeKind.Utc).ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture)
                    };
                }),
                Total = items.TotalCount
            };

            return new JsonResult
            {
                Data = result
            };
        }

        /// <summary>
        /// Shares the EditOnlineNutritionist action name and is chosen when the form posts the
        /// impersonate button.
        /// </summary>
        [HttpPost, ActionName("EditOnlineNutritionist")]
        [FormValueRequired("impersonate")]
        public ActionResult Impersonate(int id)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.AllowCustomerImpersonation))
                return AccessDeniedView();

            var onlineNutritionist = _onlineNutritionistService.GetOnlineNutritionistById(id);
            var customer = onlineNutritionist.Customer;
            if (customer == null)
                return RedirectToAction("List");

            // A non-admin user may not impersonate an administrator.
            if (!_workContext.CurrentCustomer.IsAdmin() && customer.IsAdmin())
            {
                ErrorNotification("A non-admin user cannot impersonate as an administrator");
                return RedirectToAction("EditOnlineNutritionist", new { id = id });
            }

            // Only active nutritionists can be impersonated.
            if(!onlineNutritionist.Active)
            {
                ErrorNotification(_localizationService.GetResource("Admin.Impersonate.InactiveSpecialist.Error"));
                return RedirectToAction("EditOnlineNutritionist", new { id = id });
            }

            //ensure login is not required
            var guid = customer.GetAttribute<string>(SystemCustomerAttributeNames.SessionGuid, _genericAttributeService);
            // A session guid is created and stored on the customer when none exists. It is then
            // sent in a Secure, HttpOnly cookie.
            if (string.IsNullOrWhiteSpace(guid))
            {
                guid = Guid.NewGuid().ToString();
                _genericAttributeService.SaveAttribute(customer, SystemCustomerAttributeNames.SessionGuid, guid);
            }

            var cookie = new HttpCookie("ImpersonatedSessionGuid", guid) { Secure = true, HttpOnly = true };
            HttpContext.Response.Cookies.Add(cookie);

            //log impersonation
            _customerActivityService.InsertActivity("Impersonation.Started",
                _localizationService.GetResource("ActivityLog.Impersonation.Started.StoreOwner"),
                customer.Email, customer.Id);
            _customerActivityService.InsertActivity(customer, "Impersonation.Started",
                _localizationService.GetResource("ActivityLog.Impersonation.Started.Customer"),
                _workContext.CurrentCustomer.Email, _workContext.CurrentCustomer.Id);

            //stores the impersonated customer identifier, so we could repeatedly return to administration panel
            _genericAttributeService.SaveAttribute(_workContext.CurrentCustomer, SystemCustomerAttributeNames.ImpersonatedCustomerId, (int?)customer.Id);

            return RedirectToAction("Index", "HomeDoctor", new { area = "Medical" });  //INFO: we redirect to the doctor dashboard in order to be able to see appointments
        }

        public ActionResult CreateOnlineNutritionist(int customerId)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            var customer = _customerService.GetCustomerById(customerId);
            if (customer == null)
            {
                //No customer found with the specified id
                return RedirectToAction("List");
            }

            // A customer can have only one nutritionist profile. An existing one sends the user
            // back to the customer edit page.
            var checkOnlineNutritionist = _onlineNutritionistService.GetOnlineNutritionistByCustomerId(customerId);
            if (checkOnlineNutritionist != null)
            {
                ErrorNotification(_localizationService.GetResource("admin.onlinenutritionist.alreadyexists"));
                return RedirectToAction("Edit", "Customer", new { id = customerId });
            }

            var model = new Albelio.Admin.Models.OnlineNutritionists.OnlineNutritionistDetailsModel();
            model.CustomerId = customer.Id;
            // A null entity prepares the model for a new profile, and empty locale entries are
            // added for each language.
            PrepareOnlineNutritionistModel(model, null, false);
            AddLocales(_languageService, model.Locales);

            return View(model);

        }

        [HttpPost, ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save", "save-continue")]
        public ActionResult CreateOnlineNutritionist(Albelio.Admin.Models.OnlineNutritionists.OnlineNutritionistDetailsModel model, bool continueEditing)
        {
            if (!_permissionService.Authorize(StandardPermissionProvider.ManageSpecialists))
                return AccessDeniedView();

            // A duplicate profile and an Active flag only raise notifications here, not ModelState
            // errors. The creation condition below checks both again, so a new nutritionist always
            // starts inactive.
            var checkOnlineNutritionist = _onlineNutritionistService.GetOnlineNutritionistByCustomerId(model.CustomerId);
            if (checkOnlineNutritionist != null)
                ErrorNotification(_localizationService.GetResource("admin.onlinenutritionist.alreadyexists"), false);

            if (model.Active) ErrorNotification(_localizationService.GetResource("admin.create.nutritionist.active.error"), false);

            // The company's MobilePay folder must exist under ~/Mobilpay, as in the edit action.
            if (model.CompanyId != 0)
            {
                var company = _companyService.GetCompanyById(model.CompanyId);

                if (!Directory.Exists(Server.MapPath(String.Format(@"~/Mobilpay/" + company.MobilePayFolderName))))
                {
                    ModelState.AddModelError(string.Empty, _localizationService.GetResource("admin.onlinenutritionist.edit.error.company.nofolder"));
                }
            }

            if (ModelState.IsValid && checkOnlineNutritionist == null && !model.Active)
            {
                // The posted consultation duration is used only when the AllowOverride setting is
                // true. Otherwise the default is stored.
                var onlineNutritionist = new OnlineNutritionist
                {
                    CustomerId = model.CustomerId,
                    FirstName = model.FirstName,
                    LastName = model.LastName,
                    Active = model.Active,
                    Latitude = model.Latitude,
                    Longitude = model.Longitude,
                    PictureId = model.PictureId,
                    SignaturePictureId = model.SignaturePictureId,
                    Experience = model.Experience,
                    /// INFO: OneOffConsultationDuration feature - enable the doctors to set a specific duration for one-off consultations
                    OneOffConsultationDuration = _settingService.GetSettingByKey("Availability.OneOffConsultation.Duration.AllowOverride", false) ? model.OneOffConsultationDuration : ONE_OFF_CONSULTATION_DURATION_DEFAULT,
                    SmallDescription = model.SmallDescription?.ToUpper(),
                    About = model.About,
                    VideoLink = model.VideoLink,
                    CreatedOnUtc = DateTime.UtcNow,
                    CompanyId = model.CompanyId == 0 ? (int?)null : model.CompanyId,
                    Company = model.CompanyId == 0 ? null : _companyService.GetCompanyById(model.CompanyId),
                    Customer = _customerService.GetCustomerById(model.CustomerId),
                    IsHidden = model.VisibleOnlyForImpersonatedUsers
                };

                // The linked customer is activated and saved when it is inactive.
                if (!onlineNutritionist.Customer.Active)
                {
                    onlineNutritionist.Customer.Active = true;
                    _customerService.UpdateCustomer(onlineNutritionist.Customer);
                }
                // The external availabilities id is stored only when the availability system is
                // not Telemedica.
                if(_storeInformationSettings.SpecialistAvailabilitiesSystem != SpecialistAvailabilitiesSystem.Telemedica)
                {
                    onlineNutritionist.AvailabilitiesExternalId = model.AvailabilitiesExternalId;
                }

                /// Add OnlineNutritionistLocation record
                foreach (var locationId in model.SelectedLocationsIds)
                {
                    var location = _onlineNutritionistService.GetLocationById(locationId);
                    if (location != null)
                    {
                        onlineNutritionist.OnlineNutritionistLocationMapping.Add(new OnlineNutritionistLocation()
                        {
                            OnlineNutritionistId = onlineNutritionist.Id,
                            LocationId = location.Id
                        });
                    }
                }

                /// Add OnlineNutritionistLanguage record
                foreach (var languageId in model.SelectedLanguagesIds)
                {
                    var language = _doctorService.GetLanguageById(languageId);
                    if (language != null)
                    {
                        onlineNutritionist.OnlineNutritionistLanguageMapping.Add(new OnlineNutritionistLanguage()
                        {
                            OnlineNutritionistId = onlineNutritionist.Id,
                            LanguageId = language.Id
                        });
                    }
                }

                // The insert comes first, and the locales, generic attributes and later records
                // are saved after it.
                _onlineNutritionistService.InsertOnlineNutritionist(onlineNutritionist);

                UpdateLocalesOnlineNutritionistDetails(onlineNutritionist, model);

                SaveOnlineNutritionistGenericAttributes(onlineNutritionist.Customer, model);

                // On creation, a geo lookup runs only when a coordinate is missing. There is no
                // address comparison here.
                if (_onlinePractitionerSettings.GeoLookupServiceActive && (!model.Latitude.HasValue || !model.Longitude.HasValue))
                {
                    var geoAddress = String.Format($"{model.Address}, {model.City}, {model.County}, {model.ZipCode}, {model.Country}");
                    var geoLocation = _geoLookupService.LookupGeoCoordinatesByAddressOrIp(geoAddress);
                    onlineNutritionist.Latitude = geoLocation.Latitude;
                    onlineNutritionist.Longitude = geoLocation.Longitude;
                }

                //search engine name
                var seName = onlineNutritionist.ValidateSeName(model.FriendlySystemName, model.FirstName + " " + model.LastName, true);

                if (model.Active)
                {
                    _urlRecordService.SaveSlug(onlineNutritionist, seName, 0);
                }

                onlineNutritionist.FriendlySystemName = seName;
                // This second update stores the looked-up coordinates and the FriendlySystemName
                // derived from the given name or from first and last name.
                _onlineNutritionistService.UpdateOnlineNutritionist(onlineNutritionist);

                // A medical assistant is created only when all four of its fields are non-blank.
                if (!string.IsNullOrWhiteSpace(model.MedicalAssistant.FirstName)
                    && !string.IsNullOrWhiteSpace(model.MedicalAssistant.LastName)
                    && !string.IsNullOrWhiteSpace(model.MedicalAssistant.Email)
                    && !string.IsNullOrWhiteSpace(model.MedicalAssistant.Phone))
                {

                    var medicalAssistant = new MedicalAssistant
                    {
                        FirstName = model.MedicalAssistant.FirstName,
                        LastName = model.MedicalAssistant.LastName,
                        Email = model.MedicalAssistant.Email,
                        Phone = model.MedicalAssistant.Phone,
                        OnlineNutritionistId = onlineNutritionist.Id
                    };

                    _medicalAssistantService.InsertMedicalAssistant(medicalAssistant);
                }

                // Session type mappings are inserted as enabled, and only for ids that resolve to
                // an existing session type.
                foreach (var onlineNutritionistSessionTypeId in model.SelectedOnlineNutritionistSessionTypeIds)
                {
                    var onlineNutritionistSessionType = _onlineNutritionistService.GetOnlineNutritionistSessionTypeById(onlineNutritionistSessionTypeId);

                    if (onlineNutritionistSessionType != null)
                    {
                        _onlineNutritionistService.InsertOnlineNutritionistSessionMapping(new OnlineNutritionistSessionMapping()
                        {
                            OnlineNutritionistId = onlineNutritionist.Id,
                            OnlineNutritionistSessionTypeId = onlineNutritionistSessionType.Id,
                            Enabled = true,
                            CreatedOnUtc = DateTime.UtcNow
                        });

                    }
                }

                SuccessNotification(_localizationService.GetResource("Admin.NewPractitioner.SuccessfullyAdded"));

                if (continueEditing)
                {
                    //selected tab
                    SaveSelectedTabName();

                    return RedirectToAction("EditOnlineNutritionist", new { id = onlineNutritionist.Id });
                }
                return RedirectToAction("List");
            }

            // This is reached on invalid input, a duplicate profile or an Active flag. The lists
            // are rebuilt before redisplay.
            PrepareOnlineNutritionistModel(model, null, false);

            //If we got this far, something failed, redisplay form
            return View(model);
        }

        #endregion
    }
}
