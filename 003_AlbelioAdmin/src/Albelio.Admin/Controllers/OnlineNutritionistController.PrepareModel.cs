/*
 * Builds the admin details view model for an online nutritionist, using the services and settings
 * held by the partial controller. When a nutritionist entity is given, the profile, address,
 * session types, topics, locations, languages and the window for changing consultation duration
 * come from that entity and its customer. When the entity is null but the model already carries a
 * positive CustomerId, the name, address, coordinates and default selections come from that
 * customer instead. After that, in every case, the shared dropdowns (service types, session types,
 * countries, states, titles and durations) are filled. The method appends to the model's lists
 * instead of replacing them, so a second call on the same model adds every entry again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Albelio.Admin.Controllers;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Doctors;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.AvailabilitiesSystem;
using Albelio.Services.Common;
using Albelio.Services.Localization;
using Albelio.Services.Stores;
using Albelio.Services.Customers;
using Albelio.Services.Media;
using Albelio.Services.Security;
using Albelio.Services.OnlineNutritionists;
using Albelio.Admin.Models.OnlineNutritionists;
using Albelio.Services.Helpers;
using Albelio.Core.Domain;
using OfficeOpenXml;
using System.Data.Entity;
using Albelio.Core;
using Albelio.Services.Messages;
using Albelio.Core.Domain.Messages;
using Albelio.Core.Domain.Companies;
using Albelio.Services.Companies;

namespace Albelio.Admin.Controllers
{
	public partial class OnlineNutritionistController : BaseAdminController
	{
		#region Utilities

		/// <summary>
		/// Marked NonAction so MVC does not route requests to it. The emptyLanguagesDropdown flag
		/// only decides whether SelectedLanguagesIds is pre-filled from the nutritionist's language
		/// mappings.
		/// </summary>
		[NonAction]
		protected virtual void PrepareOnlineNutritionistModel(OnlineNutritionistDetailsModel model,
			Albelio.Core.Domain.OnlineNutritionists.OnlineNutritionist nutritionist, bool emptyLanguagesDropdown = false)
		{
            // Any availability system other than Telemedica counts as external, and this flag
            // later decides whether AvailabilitiesExternalId is copied into the model.
            model.HasExternalAvailabilities = _storeInformationSettings.SpecialistAvailabilitiesSystem != SpecialistAvailabilitiesSystem.Telemedica;
            model.AllowDoctorsToChooseSpokenLanguages = _onlinePractitionerSettings.ChooseSpokenLanguagesEnabled;

            if (nutritionist != null)
            {
                // The customer is looked up separately and may be null; in that case the email and
                // phone lines below fall back to the literal text "Invalid Customer".
                var customer = _customerService.GetCustomerById(nutritionist.CustomerId);
                model.Id = nutritionist.Id;
                // The UTC creation time is converted to the current user's time and formatted with
                // the invariant culture, so the "dd/MM/yyyy HH:mm" pattern gives the same
                // separators whatever the server culture is.
                model.CreatedDate = _dateTimeHelper.ConvertToUserTime(nutritionist.CreatedOnUtc, DateTimeKind.Utc).ToString("dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                model.AllowDoctorsToEnable2FA = _customerSettings.TwoFactorAuthenticationEnabled;
                model.Enabled2FA = customer != null && (customer.Enabled2FA ?? false);
                model.Active = nutritionist.Active;
                model.HasFutureAppointments = _doctorService.OnlineNutritionistHasFutureAppointments(nutritionist.Id);
                model.CustomerId = nutritionist.CustomerId;
                model.CustomerEmail = customer != null ? customer.Email : "Invalid Customer";
                model.Phone = customer != null ? customer.GetAttribute<string>(SystemCustomerAttributeNames.Phone) : "Invalid Customer";
                // Names stored on the nutritionist take precedence; the customer's names are used
                // only when the nutritionist's value is null, so an empty string is kept as it is.
                model.FirstName = nutritionist.FirstName ?? customer.FirstName;
                model.LastName = nutritionist.LastName ?? customer.LastName;
                model.ProfessionalTitleId = nutritionist.ProfessionalTitleId;
                model.Experience = nutritionist.Experience;
                model.SmallDescription = nutritionist.SmallDescription;
                model.About = nutritionist.About;
                model.FriendlySystemName = nutritionist.FriendlySystemName;
                // The default company entry has value "0", which matches CompanyId below, where a
                // null CompanyId becomes 0, so the default is preselected when no company is set.
                model.CompaniesList.Add(new SelectListItem { Text = _localizationService.GetResource("nutritionist.company.dropdown.default"), Value = "0" });
                model.CompaniesList.AddRange(_companyService.GetAllCompanies().Select(c => new SelectListItem { Text = c.Name, Value = c.Id.ToString() }).ToList());
                model.CompanyId = nutritionist.CompanyId ?? 0;
                // Address fields are read as generic attributes through the nutritionist's
                // Customer navigation property, not through the customer fetched above.
                model.Address = nutritionist.Customer.GetAttribute<string>(SystemCustomerAttributeNames.StreetAddress);
                model.City = nutritionist.Customer.GetAttribute<string>(SystemCustomerAttributeNames.City);
                model.CountryID = nutritionist.Customer.GetAttribute<int>(SystemCustomerAttributeNames.CountryId);
                model.CountyID = nutritionist.Customer.GetAttribute<int>(SystemCustomerAttributeNames.StateProvinceId);
                model.ZipCode = nutritionist.Customer.GetAttribute<string>(SystemCustomerAttributeNames.ZipPostalCode);
                model.Latitude = nutritionist.Latitude;
                model.Longitude = nutritionist.Longitude;
                
                // Null-conditional access leaves Country null when no country matches CountryID,
                // for example when CountryID is 0.
                model.Country = _countryService.GetCountryById(model.CountryID)?.Name;
                model.VideoLink = nutritionist.VideoLink;
                model.PictureId = nutritionist.PictureId ?? 0;
                model.SignaturePictureId = nutritionist.SignaturePictureId ?? 0;
                model.VisibleOnlyForImpersonatedUsers = nutritionist.IsHidden;
                // An account counts as locked out when a lockout timestamp exists and the
                // failed-login count is either at most 1 or has reached the configured maximum.
                // With a maximum of 5, counts of 0, 1, 5 or 7 report locked, while 3 does not.
                model.IsLockedOutAccount = nutritionist.Customer.LockedOutOnUtc.HasValue &&
                                           (nutritionist.Customer.FailedLoginCount <= 1 || !(nutritionist.Customer.FailedLoginCount < _customerSettings.MaxFailedLoginTriesAllowed));
                model.FailedLoginCount = nutritionist.Customer.FailedLoginCount;
                model.GeoLookupServiceActive = _onlinePractitionerSettings.GeoLookupServiceActive;
                

                if (model.HasExternalAvailabilities)
                {
                    model.AvailabilitiesExternalId = nutritionist.AvailabilitiesExternalId;
                }

                // Each session type's stored Name is parsed as a ConsultationType member, and that
                // member's description is used as the localization key for the display name;
                // Enum.Parse throws if a stored name matches no member.
                var types = _onlineNutritionistService.GetOnlineNutritionistSessionTypes()
                    .Select(x => new OnlineNutritionistSessionMappingModel
                    {
                        Id = x.Id,
                        SystemName = x.Name,
                        Name = _localizationService.GetResource(EnumHelper.GetDescription((ConsultationType)Enum.Parse(typeof(ConsultationType), x.Name)))
                    }).ToList();

                foreach (var aElem in nutritionist.OnlineNutritionistSessionMappings)
                {
                    // Select is used only for its side effect; the trailing ToList forces the lazy
                    // query to run, and without it no Enabled flag would be set.
                    types.Where(q => q.Id == aElem.OnlineNutritionistSessionTypeId)
                        .Select(c =>
                        {
                            c.Enabled = true;
                            return c;
                        }).ToList();
                }

                model.OnlineNutritionistSessionTypes = types.ToList();

                if (nutritionist.OnlineNutritionistTopicMappings.Count > 0)
                {
                    // Mappings whose topic is marked deleted are skipped. The localized name is
                    // written onto the topic object itself, so SelectedTopics carries the
                    // localized text.
                    foreach (var aElem in nutritionist.OnlineNutritionistTopicMappings.Where(c => !c.OnlineNutritionistTopic.Deleted))
                    {
                        aElem.OnlineNutritionistTopic.Name = aElem.OnlineNutritionistTopic.GetLocalized(x => x.Name);

                        model.SelectedTopics.Add(aElem);

                        model.AvailableTopicMappingsForTreatmentCourse.Add(new SelectListItem
                        {
                            Value = aElem.Id.ToString(),
                            Text = aElem.OnlineNutritionistTopic.GetLocalized(x => x.Name)
                        });

                        // Disabled mappings still appear in SelectedTopics and in the model-level
                        // treatment-course list, but they are left out of the list offered when
                        // creating a new treatment course.
                        if (!aElem.Enabled) continue;

	                    model.NewTreatmentCourseModel.AvailableTopicMappingsForTreatmentCourse.Add(new SelectListItem
	                    {
		                    Value = aElem.Id.ToString(),
		                    Text = aElem.OnlineNutritionistTopic.GetLocalized(x => x.Name)
	                    });
                    }
                }

				// The medical assistant fields stay unset when this nutritionist has no assistant.
				var medicalAssistant = _medicalAssistantService.GetMedicalAssistantByOnlineNutritionistId(nutritionist.Id);
				if (medicalAssistant != null)
				{
					model.MedicalAssistant.FirstName = medicalAssistant.FirstName;
					model.MedicalAssistant.LastName = medicalAssistant.LastName;
					model.MedicalAssistant.Email = medicalAssistant.Email;
					model.MedicalAssistant.Phone = medicalAssistant.Phone;
				}

                // A null stored duration is replaced by ONE_OFF_CONSULTATION_DURATION_DEFAULT for
                // building the duration list.
                var oneOffConsultationDuration = nutritionist?.OneOffConsultationDuration ?? ONE_OFF_CONSULTATION_DURATION_DEFAULT;

                // CurrentIntervalDuration keeps the raw stored value, which may be null, while
                // DurationTypes is built from the value with the default substituted.
                model.NewTreatmentCourseModel.CurrentIntervalDuration = nutritionist.OneOffConsultationDuration;
                model.NewTreatmentCourseModel.DurationTypes = GetAvailableServiceDurations(oneOffConsultationDuration);
                model.LastConsultationDate = _doctorService.GetLastConsultationDateForOnlineNutritionistId(nutritionist.Id);
                model.LastSetAvailabilityDate = _doctorService.GetLastSetAvailabilityDateForOnlineNutritionistId(nutritionist.Id);
                // The disclaimer flag turns on when a history of duration changes exists or when
                // any availability has ever been set.
                model.NewTreatmentCourseModel.ShowIntervalDurationDisclaimer = _onlineNutritionistService.HasOneOffConsultationDurationHistory(nutritionist.Id) || model.LastSetAvailabilityDate.HasValue;

                // The change window and the disclaimers are computed only once availability has
                // been set; otherwise FirstAvailableDateForChangingIntervalDuration and the
                // selected date stay untouched.
                if (model.LastSetAvailabilityDate != null)
                {
                    // Only a last consultation later than today pushes the window out; a
                    // consultation that is past or falls today uses today as the base date.
                    if (model.LastConsultationDate != null && model.LastConsultationDate.Value.Date > DateTime.Today)
                    {
	                    // The result is always the Monday after the base date, never the same day.
	                    // Sunday adds 1 day; any other day adds 8 minus its weekday number, so
	                    // Wednesday (3) adds 5 and Monday (1) adds 7, giving the following Monday.
	                    var dayOfWeek = model.LastConsultationDate.Value.DayOfWeek;

						//calculate first date when duration change is possible
						model.FirstAvailableDateForChangingIntervalDuration = dayOfWeek == DayOfWeek.Sunday ?
							model.LastConsultationDate.Value.AddDays(1) :
							model.LastConsultationDate.Value.AddDays(8 - (int)dayOfWeek);
                    }
                    else
                    {
	                    // The same next-Monday rule is applied to today; for example, on a
	                    // Saturday (6) today plus 2 days gives the coming Monday.
	                    model.FirstAvailableDateForChangingIntervalDuration = DateTime.Today.DayOfWeek == DayOfWeek.Sunday ?
		                    DateTime.Today.AddDays(1) :
		                    DateTime.Today.AddDays(8 - (int)DateTime.Today.DayOfWeek);
                    }

                    //check if duration has been changed already
                    var latestIntervalDurationChangeDate = _onlineNutritionistService.GetLatestIntervalDurationHistoryDate(nutritionist.Id);
                    // If the latest recorded duration change already lies after the computed
                    // Monday, the window starts on the day after that change; an earlier change
                    // leaves the Monday in place.
                    if (latestIntervalDurationChangeDate.HasValue && latestIntervalDurationChangeDate.Value > model.FirstAvailableDateForChangingIntervalDuration)
                    {
                        model.FirstAvailableDateForChangingIntervalDuration = latestIntervalDurationChangeDate.Value.AddDays(1);
                    }

                    //make disclaimer
                    if (model.LastConsultationDate != null)
                    {
                        // The full disclaimer key is chosen when availability is already set on or
                        // after the first changeable date, and the simple variant otherwise. The
                        // format gets the last consultation, the last availability and the first
                        // changeable date in that order, each as invariant "dd/MM/yyyy".
                        model.ChangeIntervalDurationDisclaimer = string.Format(_localizationService.GetResource(model.LastSetAvailabilityDate.Value.Date >= model.FirstAvailableDateForChangingIntervalDuration.Value.Date ? "Admin.OneOffConsultationDuration.ChangeDisclaimer" : "Admin.OneOffConsultationDuration.ChangeDisclaimer.SimpleVariant"),
                          model.LastConsultationDate.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture),
                          model.LastSetAvailabilityDate.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture),
                          model.FirstAvailableDateForChangingIntervalDuration.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else 
                    {
                        // Without any consultation, a disclaimer is produced only when
                        // availability reaches the first changeable date; otherwise
                        // ChangeIntervalDurationDisclaimer stays unset.
                        if (model.LastSetAvailabilityDate.Value.Date >= model.FirstAvailableDateForChangingIntervalDuration.Value.Date)
                        {
                            model.ChangeIntervalDurationDisclaimer = string.Format(_localizationService.GetResource("Admin.OneOffConsultationDuration.OnlyAvailabilities.NoConsultations"),
                              model.LastSetAvailabilityDate.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture),
                              model.FirstAvailableDateForChangingIntervalDuration.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                        }
                    }

                    //selected date is first available date
                    model.SelectedDateForChangingIntervalDuration = model.FirstAvailableDateForChangingIntervalDuration.Value;
                }

				// Despite its name, this variable holds locations, fetched with enabled passed as
				// null over the full range. Enabled locations sort first, then all are ordered by
				// name.
				var languages = (from l in _onlineNutritionistService.GetLocations(enabled: null, 0, int.MaxValue)
								 orderby l.Enabled descending, l.Name
								 select l).ToList();

				// Save the assigned location ids in a temp list to avoid multiple db hits
				var assignedLocationIds = _onlineNutritionistService.GetAllLocationsByOnlineNutritionistId(nutritionist.Id).Select(x => x.Id).ToList();

				// The fetched list includes disabled locations, which are marked below, so this is
				// true whenever any location comes back at all.
				model.IsAnyLocationInDb = languages.Any();

				// Disabled locations stay in the dropdown with a localized "disabled" suffix, and
				// Selected marks the locations assigned to this nutritionist.
				foreach (var language in languages)
				{
					model.AvailableLocations.Add(new SelectListItem
					{
						Text = language.Enabled ? language.GetLocalized(x => x.Name) : language.GetLocalized(x => x.Name) + " " + _localizationService.GetResource("onlinenutritionist.profile.location.disabled"),
						Value = language.Id.ToString(),
						Selected = assignedLocationIds.Contains(language.Id)
					});
				}

				// The selected ids come from the nutritionist's location mapping collection, not
				// from the assignedLocationIds list used for the Selected flags above.
				model.SelectedLocationsIds.AddRange(nutritionist.OnlineNutritionistLocationMapping.Select(x=> x.LocationId));

				// Spoken languages come from the doctor service, and the same source is used in
				// the new-customer branch below.
				var nomenclatorValues = _doctorService.GetAllLanguages();

				// Save the assigned languages ids in a temp list to avoid multiple db hits
				var assignedLanguageIds = _onlineNutritionistService.GetAllLanguagesByOnlineNutritionistId(nutritionist.Id).Select(x => x.Id).ToList();

				foreach (var value in nomenclatorValues)
				{
					model.AvailableLanguages.Add(new SelectListItem
					{
						Text = value.GetLocalized(x => x.Name),
                        Value = value.Id.ToString(),
                        Selected = assignedLanguageIds.Contains(value.Id)
					});
				}

                // With emptyLanguagesDropdown set, SelectedLanguagesIds stays empty, although the
                // Selected flags on AvailableLanguages still reflect the assigned languages.
                if (!emptyLanguagesDropdown)
                {
                    model.SelectedLanguagesIds.AddRange(nutritionist.OnlineNutritionistLanguageMapping.Select(x => x.LanguageId));
                }
            }
            else if (model.CustomerId > 0)
            {
                // This branch is reached only for a new nutritionist whose CustomerId is already
                // set on the model; if that customer is not found, only the shared dropdowns after
                // this block are filled.
                var customer = _customerService.GetCustomerById(model.CustomerId);
                if (customer != null)
                {
                    model.FirstName = customer.FirstName;
                    model.LastName = customer.LastName;
                    model.CustomerEmail = customer != null ? customer.Email : "Invalid Customer";
                    model.Phone = customer != null ? customer.GetAttribute<string>(SystemCustomerAttributeNames.Phone) : "Invalid Customer";

                    model.Address = customer.GetAttribute<string>(SystemCustomerAttributeNames.StreetAddress);
                    model.City = customer.GetAttribute<string>(SystemCustomerAttributeNames.City);
                    model.CountryID = customer.GetAttribute<int>(SystemCustomerAttributeNames.CountryId);
                    model.CountyID = customer.GetAttribute<int>(SystemCustomerAttributeNames.StateProvinceId);
                    model.ZipCode = customer.GetAttribute<string>(SystemCustomerAttributeNames.ZipPostalCode);
                    model.Country = _countryService.GetCountryById(model.CountryID)?.Name;

                    if (_onlinePractitionerSettings.GeoLookupServiceActive)
                    {
                        // The lookup text is the address, city and country joined with ", ", and
                        // the returned coordinates overwrite any Latitude and Longitude already on
                        // the model.
                        var lookup = string.Format(model.Address + ", " + model.City + ", " + model.Country);
                        var coords = _geoLookupService.LookupGeoCoordinatesByAddressOrIp(lookup);

                        model.Latitude = coords.Latitude;
                        model.Longitude = coords.Longitude;
                    }

                    model.CompaniesList.Add(new SelectListItem { Text = _localizationService.GetResource("nutritionist.company.dropdown.default"), Value = "0" });
                    model.CompaniesList.AddRange(_companyService.GetAllCompanies().Select(c => new SelectListItem { Text = c.Name, Value = c.Id.ToString() }).ToList());

                    // Here the locations keep the order the service returns them in, unlike the
                    // sorted list built for an existing nutritionist.
                    var languages = _onlineNutritionistService.GetLocations(enabled: null, 0, int.MaxValue);

                    model.IsAnyLocationInDb = languages.Any();

                    foreach (var language in languages)
                    {
                        model.AvailableLocations.Add(new SelectListItem
                        {
                            Text = language.Enabled ? language.GetLocalized(x => x.Name) : language.GetLocalized(x => x.Name) + " " + _localizationService.GetResource("onlinenutritionist.profile.location.disabled"),
                            Value = language.Id.ToString(),
                            Selected = false
                        });
                        // Every location id, enabled or not, goes into SelectedLocationsIds while
                        // each dropdown entry keeps Selected false, so a new nutritionist starts
                        // with all locations chosen through the id list.
                        model.SelectedLocationsIds.Add(language.Id);
                    }

                    var nomenclatorValues = _doctorService.GetAllLanguages();

                    foreach (var value in nomenclatorValues)
                    {
                        model.AvailableLanguages.Add(new SelectListItem
                        {
                            Text = value.GetLocalized(x => x.Name),
                            Value = value.Id.ToString(),
                            Selected = false
                        });
                    }

                    // The default admin language's UniqueSeoCode is matched against the Code of
                    // the spoken-language list; if that language is missing or no Code matches, no
                    // spoken language is preselected.
                    var defaultLanguageUniqueSeoCode = _languageService.GetLanguageById(_localizationSettings.DefaultAdminLanguageId)?.UniqueSeoCode;

                    var defaultLanguage = nomenclatorValues.FirstOrDefault(x => x.Code == defaultLanguageUniqueSeoCode);

                    if (defaultLanguage != null)
                        model.SelectedLanguagesIds.Add(defaultLanguage.Id);
                }
                
            }

            // From here on the code runs on every call, including one with a null nutritionist and
            // no customer.
            model.NewTreatmentCourseModel.IsSpecialistsBoardActive = _onlinePractitionerSettings.SpecialistsBoardEnabled;
            model.NewTreatmentCourseModel.AllowFreeServicesToBeAdded = _onlinePractitionerSettings.AllowFreeServicesToBeAdded;

            model.MedicalServiceTypes = EnumHelper.ToSelectListWithTranslation<MedicalServiceTypeEnum>(_localizationService, false);
            model.NewTreatmentCourseModel.MedicalServiceTypes = EnumHelper.ToSelectListWithTranslation<MedicalServiceTypeEnum>(_localizationService, false);

            // Session types are built again on every call, with the same enum-based localization;
            // the ToList-driven side effect below marks the types mapped to the nutritionist as
            // Enabled.
            var list = _onlineNutritionistService.GetOnlineNutritionistSessionTypes()
                .Select(x => new OnlineNutritionistSessionMappingModel
                {
                    Id = x.Id,
                    SystemName = x.Name,
                    Name = _localizationService.GetResource(EnumHelper.GetDescription((ConsultationType)Enum.Parse(typeof(ConsultationType), x.Name)))
                }).ToList();

            if (nutritionist != null)
            {
                model.NewTreatmentCourseModel.OnlineNutritionistId = nutritionist.Id;
                foreach (var aElem in nutritionist?.OnlineNutritionistSessionMappings)
                {
                    list.Where(q => q.Id == aElem.OnlineNutritionistSessionTypeId)
                        .Select(c =>
                        {
                            c.Enabled = true;
                            return c;
                        }).ToList();
                }
            }

            model.OnlineNutritionistSessionTypes = list;
			// Where plus ToList makes a separate list that holds the same item objects. Removing
			// an item from it leaves model.OnlineNutritionistSessionTypes intact, but setting a
			// property on an item shows in both lists. For a null nutritionist no item is Enabled,
			// so this list is empty.
			model.NewTreatmentCourseModel.OnlineNutritionistSessionTypes = list.Where(x => x.Enabled).ToList();

			// Because the list is empty when there is no nutritionist, a face-to-face type is
			// found only when a nutritionist is present, so the nutritionist.Id access below is
			// reached only in that case.
			var faceToFaceSessionType = model.NewTreatmentCourseModel.OnlineNutritionistSessionTypes
				.FirstOrDefault(x => x.SystemName == ConsultationType.FaceToFace.ToString());

			if (faceToFaceSessionType != null)
			{
				//if no locations remove option
				if (!_onlineNutritionistService.IsAnyLocationAvailable())
				{
					// The removal affects only the new-treatment-course list; the general session
					// type list still shows face-to-face.
					model.NewTreatmentCourseModel.OnlineNutritionistSessionTypes.Remove(faceToFaceSessionType);
				}
				else
				{
					var locations = _onlineNutritionistService.GetAllLocationsByOnlineNutritionistId(nutritionist.Id);

					if (!locations.Any())
					{
						//if no locations associeted disable option and display tooltip

						model.NewTreatmentCourseModel.OnlineNutritionistSessionTypes.FirstOrDefault(x => x.Id == faceToFaceSessionType.Id).DisabledTooltip = _localizationService.GetResource("Admin.OnlineNutritionist.TreatmentCourse.FaceToFace.DisabledTooltip");
					}
					else
					{
						// Inactive locations are kept in the list with a localized inactive suffix
						// instead of being dropped.
						model.NewTreatmentCourseModel.OnlineNutritionistLocations = locations.Select(x => new OnlineNutritionistLocationModel
						{
							LocationId = x.Id,
							LocationName = x.GetLocalized(y => y.Name) + (x.Enabled ? "" : " " + _localizationService.GetResource("Admin.OnlineNutritionist.Location.Inactive"))
						}).ToList();
					}
				}
			}

			// An empty title with value "0" heads the list so a nutritionist can have no title.
			model.AvailableTitles.Add(new SelectListItem { Text = string.Empty, Value = "0" });
            model.AvailableTitles.AddRange(EnumHelper.ToSelectListWithTranslation<TitleEnum>(_localizationService, false));
            model.AvailableCountries.Add(new SelectListItem { Text = _localizationService.GetResource("Admin.Address.SelectCountry"), Value = "0" });
            // Selection prefers the model's CountryID; when it is 0, the primary store country is
            // marked instead, which matches the default assigned just below.
            model.AvailableCountries.AddRange(_countryService.GetAllCountries(0, true).Select(c => new SelectListItem
            {
                Text = c.Name,
                Value = c.Id.ToString(),
                Selected = model.CountryID != 0 ? c.Id == model.CountryID : c.Id == _countrySettings.PrimaryStoreCountryId
            })
            .ToList());

            // default country
            if (model.CountryID == 0)
            {
                model.CountryID = _countrySettings.PrimaryStoreCountryId;
            }

            //states
            var stateProvinceCountryId = model.CountryID != 0 ? model.CountryID : _countrySettings.PrimaryStoreCountryId;
            // States are loaded for the country after the default has been applied; CountyID
            // preselects the matching state, and a CountyID of 0 matches only the prompt entry.
            var states = _stateProvinceService.GetStateProvincesByCountryId(stateProvinceCountryId, 0).ToList();

            if (states.Any())
            {
                model.AvailableCounties.Add(new SelectListItem { Text = _localizationService.GetResource("Admin.Address.SelectState"), Value = "0" });
                model.AvailableCounties.AddRange(states.Select(s => new SelectListItem
                {
                    Text = s.Name,
                    Value = s.Id.ToString(),
                    Selected = s.Id == model.CountyID
                }).ToList());
            }
            else
            {
                // When the country has no states, the single entry reads as "none" if some country
                // is selected and as the selection prompt otherwise; both use value "0".
                var anySelectedCountry = model.AvailableCountries.Any(x => x.Selected);
                model.AvailableCounties.Add(new SelectListItem
                {
                    Text = _localizationService.GetResource(anySelectedCountry ? "Address.StateProvince.None" : "Admin.Address.SelectState"),
                    Value = "0"
                });
            }

			var professionalTitles = _onlineNutritionistService.GetProfessionalTitles(active: true, 0, int.MaxValue);
			// Only active titles are listed, and the no-title option uses an empty string as its
			// value, unlike the "0" used by the other placeholder entries.
			model.AvailableProfessionalTitles.Add(new SelectListItem { Text = _localizationService.GetResource("Admin.OnlineNutritionist.NoTitle"), Value = "" });
			model.AvailableProfessionalTitles.AddRange(professionalTitles.Select(x => new SelectListItem()
			{
				Text = x.GetLocalized(pt => pt.Title),
				Value = x.Id.ToString()
			})
			.ToList());

            //intervals
            model.OneOffConsultationDuration_AllowOverride = _settingService.GetSettingByKey<bool>("Availability.OneOffConsultation.Duration.AllowOverride");
            // The nutritionist's stored duration wins; a null nutritionist or a null duration
            // falls back to ONE_OFF_CONSULTATION_DURATION_DEFAULT.
            model.OneOffConsultationDuration = nutritionist?.OneOffConsultationDuration ?? ONE_OFF_CONSULTATION_DURATION_DEFAULT;

            if (model.OneOffConsultationDuration_AllowOverride)
            {
                // The duration dropdown is built only when the AllowOverride setting is on; a
                // stored duration equal to none of these four values leaves no option selected.
                int[] options = { 10, 15, 20, ONE_OFF_CONSULTATION_DURATION_DEFAULT};

                foreach (var opt in options)
                {
                    model.AvailableOneOffConsultationDurations.Add(new SelectListItem()
                    {
                        Value = opt.ToString(),
                        Text = $"{opt} {_localizationService.GetResource("common.minutes")}",
                        Selected = nutritionist?.OneOffConsultationDuration != null ? opt == nutritionist.OneOffConsultationDuration : opt == ONE_OFF_CONSULTATION_DURATION_DEFAULT
                    });
                }
            }
        }
        #endregion
    }
}
