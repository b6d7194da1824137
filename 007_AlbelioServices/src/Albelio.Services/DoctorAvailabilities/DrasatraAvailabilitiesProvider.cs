/*
 * Implements the availability provider against a remote appointments API, using a shared
 * HttpClient. It looks up first free slots for several specialists, splits one specialist's free
 * windows into service-length start hours, books appointments and cancels them. Local specialists
 * map to remote resources through AvailabilitiesExternalId, and locations map through ExternalId.
 * Request bodies are hand-built or serialized JSON posted to relative paths, so the shared client
 * needs a base address. A successful booking also inserts a busy local scheduled interval and
 * returns its id, while two members return fixed values without calling the API.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Albelio.Core;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Logging;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Infrastructure;
using Albelio.Services.Common;
using Albelio.Services.Customers;
using Albelio.Services.Doctors;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.OnlineNutritionists;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Albelio.Services.DoctorAvailabilities
{
	public class DrasatraAvailabilitiesProvider : IAvailabilitiesProvider
	{
		private readonly IOnlineNutritionistService _onlineNutritionistService;
		private readonly ICustomerService _customerService;
		private readonly IDoctorService _doctorService;
		private readonly ILocalizationService _localizationService;
		private readonly ILogger _logger;
		/// <summary>
		/// Singleton helper whose HttpClient every request from this provider reuses.
		/// </summary>
		private HttpClientHelper _clientHelper;
		private HttpClient _client;

		/// <summary>
		/// Resolves services from the engine container and authenticates before any request can be
		/// sent. The factory builds a new provider on each lookup, so this runs every time. Token
		/// expiry is logged before and after Authenticate, so a refresh appears as a changed value.
		/// </summary>
		public DrasatraAvailabilitiesProvider()
		{
			_onlineNutritionistService = EngineContext.Current.Resolve<IOnlineNutritionistService>();
			_customerService = EngineContext.Current.Resolve<ICustomerService>();
			_doctorService = EngineContext.Current.Resolve<IDoctorService>();
			_localizationService = EngineContext.Current.Resolve<ILocalizationService>();

			_clientHelper = HttpClientHelper.GetInstance();
			_client = _clientHelper.HttpClient;
			_logger = EngineContext.Current.Resolve<ILogger>();
			_logger.InsertLog(LogLevel.Information, "DrasatraProvider_InitialToken", $"Token expires at: {_clientHelper.AuthToken.ExpiresAt}");
			_clientHelper.Authenticate();
			_logger.InsertLog(LogLevel.Information, "DrasatraProvider_FinalToken", $"Token expires at: {_clientHelper.AuthToken.ExpiresAt}");
		}
		/// <summary>
		/// Returns false when the appointment is missing or has no external id, when the status is
		/// not 200, when any exception occurs (written only to the console), or when the response
		/// code is not 2. The blocking .Result calls make this method synchronous.
		/// </summary>
		public bool CancelConsultationFreeIntervals(int doctorAppointmentId, string comment = "")
		{
			var doctorAppointment = _doctorService.GetDoctorAppointmentById(doctorAppointmentId);
			if (doctorAppointment == null || !doctorAppointment.ExternalId.HasValue)
			{
				return false;
			}

			// JsonConvert.ToString quotes and escapes the comment so it can sit inside the
			// hand-built JSON. A null comment is sent as an empty string, "comment": "".
			var content = new StringContent($"{{\"eventId\": {doctorAppointment.ExternalId.Value}, \"comment\": {JsonConvert.ToString(comment ?? "")} }}", Encoding.UTF8, "application/json");
			try
			{
				var response = _client.PostAsync("appointments/cancel", content).Result;
				if (response.StatusCode == HttpStatusCode.OK)
				{
					var result = JObject.Parse(response.Content.ReadAsStringAsync().Result);
					// A missing data or code field, or a non-numeric code, throws here and is
					// caught below, which yields false.
					var code = int.Parse(result["data"]["code"].ToString());
					return code == 2;
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}

			return false;
		}

		public List<DateTime> GetDaysWhenDoctorIsNotAvailableForServiceInMonth(int onlineNutritionistId, int serviceDuration, int month, int year)
		{
			return new List<DateTime>();
		}

		/// <summary>
		/// Converts local ids to remote resource ids and asks for first free slots from the date at
		/// one location. The results are then mapped back to local ids. A non-success status throws
		/// with the reason phrase.
		/// </summary>
		public async Task<IDictionary<int, DateTime?>> GetFirstAvailabilityForSpecialistIdsBySelectedAvailabilityFilters(List<int> onlineNutritionistIds, DateTime date, List<int> selectedHourIntervals, bool displayUnavailableDoctors, int locationId = 0, bool? isInClinic = true)
		{
			_logger.InsertLog(LogLevel.Information, "GetFirstAvailabilityForSpecialistIdsBySelectedAvailabilityFilters", "GetFirstAvailabilityForSpecialistIdsBySelectedAvailabilityFilters");

			List<int> doctorAvailabilitiesIds = new List<int>();
			foreach (var id in onlineNutritionistIds)
			{
				var onlineNutritionist = _onlineNutritionistService.GetOnlineNutritionistById(id);
				// Unknown specialists and specialists without a remote id are dropped, so the
				// result can hold fewer entries than the ids passed in.
				if (onlineNutritionist != null && onlineNutritionist.AvailabilitiesExternalId != null)
				{
					doctorAvailabilitiesIds.Add(onlineNutritionist.AvailabilitiesExternalId.Value);
				}
			}

			// Builds a JSON array literal: ids 12 and 40 give [12,40], and an empty list gives [].
			var resourcesIds = "[" + string.Join(",", doctorAvailabilitiesIds.Select(n => n.ToString()).ToArray()) + "]";
			// When the location lookup returns null, this value is null and the body carries
			// "locationId": "". The location id is always sent as a JSON string.
			var locationExternalId = _onlineNutritionistService.GetLocationById(locationId)?.ExternalId;
			var formattedDate = date.ToString("yyyy-MM-dd");
			var content = new StringContent($"{{\"resourcesIds\": {resourcesIds}, \"locationId\": \"{locationExternalId}\", \"fromDate\": \"{formattedDate}\" }}", Encoding.UTF8, "application/json");
			var response = await _client.PostAsync("appointments/get_resources_free_slots", content);

			_logger.InsertLog(LogLevel.Information, "GetFirstAvailabilityForSpecialistIdsBySelectedAvailabilityFilters", "Called Omni");

			var firstAvailabilityForSpecialistIdsResult = new Dictionary<int, DateTime?>();
			if (response.IsSuccessStatusCode)
			{
				_logger.InsertLog(LogLevel.Information, "GetFirstAvailabilityForSpecialistIdsBySelectedAvailabilityFilters", "Omni responded successfully");
				var data = JObject.Parse(response.Content.ReadAsStringAsync().Result)["data"];
				// data must be a JSON array. Entries whose resource id maps to no local specialist
				// are skipped, and a null firstDisponibility stays null in the result.
				foreach (var entry in (JArray)data)
				{
					var doctorAvailabilitiesId = (int)entry["resourceId"];
					var onlineNutritionist = _onlineNutritionistService.GetOnlineNutritionistByAvailabilitiesExternalId(doctorAvailabilitiesId);
					var firstAvailability = (DateTime?)entry["firstDisponibility"];
					if (onlineNutritionist != null)
					{
						// Dictionary.Add throws if two entries map to the same specialist.
						firstAvailabilityForSpecialistIdsResult.Add(onlineNutritionist.Id, firstAvailability);
					}
				}
			}
			else
			{
				_logger.InsertLog(LogLevel.Information, "GetFirstAvailabilityForSpecialistIdsBySelectedAvailabilityFilters", "Omni did not respond successfully");
				throw new Exception(response.ReasonPhrase);
			}

			return firstAvailabilityForSpecialistIdsResult;
		}

		public DateTime? GetFirstDateWhenDoctorIsAvailableForService(int onlineNutritionistId, int serviceDuration, DateTime date, List<int> selectedHourIntervals = null, int locationId = 0, bool? isInClinic = null)
		{
			return date;
		}

		/// <summary>
		/// Fetches one specialist's free windows for a date, grouped by remote location id. Each
		/// window at least as long as the service is cut into back-to-back slots of serviceDuration
		/// minutes. A non-success status throws with the reason phrase.
		/// </summary>
		public async Task<List<AvailableHourInterval>> GetHoursDoctorIsAvailableForServiceOnASpecificDate(int onlineNutritionistId, int serviceDuration, DateTime date, TimeSpan startHour, List<int> serviceLocationsIds, OnlineNutritionistTreatmentCourse treatmentCourse)
		{
			_logger.InsertLog(LogLevel.Information, "GetHoursDoctorIsAvailableForServiceOnASpecificDate", $"DoctorId: {onlineNutritionistId}");
			var onlineNutritionist = _onlineNutritionistService.GetOnlineNutritionistById(onlineNutritionistId);
			// The date is sent as yyyy-MM-dd, and the specialist's remote resource id goes in
			// unquoted.
			var content = new StringContent($"{{\"resourceId\": {onlineNutritionist.AvailabilitiesExternalId}, \"fromDate\":\"{date.ToString("yyyy-MM-dd")}\"}}", Encoding.UTF8, "application/json");
			var response = await _client.PostAsync("appointments/get_free_slots", content);
			var availableHourIntervals = new List<AvailableHourInterval>();
			if (response.IsSuccessStatusCode)
			{
				_logger.InsertLog(LogLevel.Information, "GetHoursDoctorIsAvailableForServiceOnASpecificDate", "Called omni successfully");
				// disponibilities must be a JSON object whose keys are numeric remote location
				// ids, each holding a list of windows. It is deserialized directly into that
				// dictionary shape.
				var data = (JObject)JObject.Parse(response.Content.ReadAsStringAsync().Result)["data"]["disponibilities"];
				Dictionary<int, List<AvailabilityModel>> dataGrouped = JsonConvert.DeserializeObject<Dictionary<int, List<AvailabilityModel>>>(data.ToString());

				foreach (var keyValuePair in dataGrouped)
				{
					// A remote location with no local match still yields slots, but with null
					// LocationId and LocationName.
					var location = _onlineNutritionistService.GetLocationByExternalId(keyValuePair.Key);
					foreach (var availability in keyValuePair.Value)
					{
						// Windows shorter than the service are skipped entirely.
						if (availability.Duration >= serviceDuration)
						{
							var start = DateTime.Parse(availability.Start);
							var end = DateTime.Parse(availability.End);
							// Keeps a start only if the whole service ends by the window end. For
							// example, 09:00–10:00 with 20 minutes gives 09:00, 09:20 and 09:40.
							// With 25 minutes it gives only 09:00 and 09:25, and the last 10
							// minutes are left over. Only the time of day is compared, so a window
							// crossing midnight yields no slots.
							for (var startTime = start.TimeOfDay; startTime.Add(TimeSpan.FromMinutes(serviceDuration)) <= end.TimeOfDay; startTime = startTime.Add(TimeSpan.FromMinutes(serviceDuration)))
							{
								availableHourIntervals.Add(new AvailableHourInterval
								{
									StartHour = startTime,
									LocationId = location?.Id,
									LocationName = location?.GetLocalized(x => x.Name),
								});
							}
						}
					}
				}
			}
			else
			{
				_logger.InsertLog(LogLevel.Information, "GetHoursDoctorIsAvailableForServiceOnASpecificDate", "Could not call omni successfully");
				throw new Exception(response.ReasonPhrase);
			}
			return availableHourIntervals;
		}

		/// <summary>
		/// Books the appointment remotely. On success it records a busy local interval, so Success
		/// means a booking was made. When the customer's PIN is blank it fails with PinIsEmpty
		/// before any request is sent.
		/// </summary>
		public async Task<CheckIntervalResponse> IsDoctorAvailableOnSpecificDateAndTimeForCustomer(int onlineNutritionistId, int customerId, int startIntervalId, DateTime dateSelected, int hours, int minutes, int serviceDuration, int? serviceId, int? locationId)
		{
			_logger.InsertLog(LogLevel.Information, "IsDoctorAvailableOnSpecificDateAndTimeForCustomer", $"OnlineNutritionistId {onlineNutritionistId}");
			var customer = _customerService.GetCustomerById(customerId);
			var pin = customer.PIN;
			if (string.IsNullOrWhiteSpace(pin))
			{
				return new CheckIntervalResponse
				{
					Success = false,
					MessageError = (int)AppointmentError.PinIsEmpty,
					Message = _localizationService.GetResource("Customer.Appointment.Pin.Empty")
				};
			}

			var doctor = _onlineNutritionistService.GetOnlineNutritionistById(onlineNutritionistId);
			var birthday = customer.GetAttribute<string>(SystemCustomerAttributeNames.DateOfBirth) ?? "";
			var phone = customer.GetAttribute<string>(SystemCustomerAttributeNames.Phone);
			// Any gender value other than exactly "M", including a missing one, is sent as female.
			var gender = customer.GetAttribute<string>(SystemCustomerAttributeNames.Gender) == "M" ? Gender.Male : Gender.Female;

			// The time is zero-padded as HH:mm, so 9 and 5 give 09:05. The date uses dd.MM.yyyy,
			// unlike the yyyy-MM-dd used by the slot queries.
			var time = string.Format("{0:00}:{1:00}", hours, minutes);
			var date = dateSelected.ToString("dd.MM.yyyy");
			// locationId and serviceId must have values, and the location and specialist must have
			// external ids. Calling .Value on an empty nullable throws InvalidOperationException.
			var location = _onlineNutritionistService.GetLocationById(locationId.Value);

			var content = new StringContent(JsonConvert.SerializeObject(
				new AppointmentModel
				{
					cnp = pin,
					firstName = customer.FirstName,
					lastName = customer.LastName,
					birthday = birthday,
					gender = (int)gender,
					phone = phone,
					email = customer.Email,
					locationId = location.ExternalId.Value,
					activityId = serviceId.Value,
					resourceId = doctor.AvailabilitiesExternalId.Value,
					time = time,
					date = date
				}
			), Encoding.UTF8, "application/json");

			var response = await _client.PostAsync("appointments/add", content);
			int consultationExternalId = 0;
			var availabilityInterval = new DoctorScheduledAppointmentInterval();
			var appointmentInterval = new DoctorScheduledAppointmentInterval();
			if (response.IsSuccessStatusCode)
			{
				_logger.InsertLog(LogLevel.Information, "IsDoctorAvailableOnSpecificDateAndTimeForCustomer", "Omni called successfully");
				var result = response.Content.ReadAsStringAsync().Result;
				try
				{
					var data = JObject.Parse(result)["data"];
					// A code field in data marks a rejected booking. When neither code nor
					// event_id is present, the response uses a separate same-interval warning
					// text. Only event_id leads to success.
					if (data["code"] != null)
					{
						return new CheckIntervalResponse
						{
							Success = false,
							MessageError = (int)AppointmentError.SlotIsNotAvailable,
							Message = _localizationService.GetResource("Customer.Appointment.Slot.NotAvailable")
						};
					}
					else if (data["code"] == null && data["event_id"] == null)
					{
						return new CheckIntervalResponse
						{
							Success = false,
							MessageError = (int)AppointmentError.SlotIsNotAvailable,
							Message = _localizationService.GetResource("Customer.Appointment.SameInterval.Warning")
						};
					}

					consultationExternalId = (int)data["event_id"];
				}
				catch
				{
					// Unparsable JSON, a missing data field or a non-integer event_id all end here
					// as a generic add error.
					return new CheckIntervalResponse
					{
						Success = false,
						MessageError = (int)AppointmentError.SlotIsNotAvailable,
						Message = _localizationService.GetResource("Customer.Appointment.Add.Error")
					};
				}

				// The local interval covers serviceDuration minutes from the chosen start. For
				// example, 14:30 with 45 minutes ends at 15:15.
				var startHourAux = new TimeSpan(hours, minutes, 0);
				var timePeriodAux = new TimeSpan(0, serviceDuration, 0);
				var endHourAux = startHourAux.Add(timePeriodAux);

				availabilityInterval = new DoctorScheduledAppointmentInterval
				{
					NutritionistId = onlineNutritionistId,
					ForDate = dateSelected,
					StartHour = new TimeSpan(hours, minutes, 0),
					EndHour = endHourAux,
					DefaultGenerated = false,
					Busy = true,
					Enabled = true,
					SlotDuration = serviceDuration,
					LocationId = locationId
				};

				// The read-back below depends on availabilityInterval.Id after this insert.
				_doctorService.InsertDoctorScheduledAppointmentInterval(availabilityInterval);
			}
			else
			{
				_logger.InsertLog(LogLevel.Information, "IsDoctorAvailableOnSpecificDateAndTimeForCustomer", "Omni was not called successfully");
				return new CheckIntervalResponse
				{
					Success = false,
					MessageError = (int)AppointmentError.SlotIsNotAvailable,
					Message = _localizationService.GetResource("Customer.Appointment.Add.Error")
				};
			}

			// Reloads the inserted row, then takes the first interval for that date and specialist
			// whose id is not below it. FoundIntervalsIds holds that single id.
			appointmentInterval = _doctorService.GetDoctorScheduledAppointmentIntervalsById(availabilityInterval.Id);
			var doctorAppointmentIntervals = _doctorService.GetDoctorScheduledAppointmentIntervalsForDate(dateSelected, onlineNutritionistId).Where(x => x.Id >= appointmentInterval.Id);
			var nextScheduledAppointmentIntervalId = new List<int>
			{
				doctorAppointmentIntervals.FirstOrDefault().Id
			};

			return new CheckIntervalResponse
			{
				Success = true,
				FoundIntervalsIds = nextScheduledAppointmentIntervalId,
				ConsultationExternalId = consultationExternalId,
			};
		}
	}
}
