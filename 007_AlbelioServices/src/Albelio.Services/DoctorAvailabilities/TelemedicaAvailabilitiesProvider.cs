/*
 * Answers availability questions for specialists by reading schedule data through the doctor
 * service and shaping it for booking. Three methods hand their arguments straight to the doctor
 * service. The hour-listing method filters and orders intervals against a treatment course's
 * session types and locations. The availability check looks for a run of free consecutive
 * intervals long enough for a service, starting at a chosen interval. Dependencies come from the
 * engine's service container in the constructor, so the provider can only be built after that
 * container is set up, and the async methods contain no awaits and complete synchronously.
 */
using Albelio.Core;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Seo;
using Albelio.Core.Infrastructure;
using Albelio.Data;
using Albelio.Services.Logging;
using Albelio.Services.Stores;
using Albelio.Services.OnlineNutritionists;
using Albelio.Services.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Albelio.Services.Doctors;
using System.Net.Http;
using Albelio.Core.Configuration;

namespace Albelio.Services.DoctorAvailabilities
{
    public class TelemedicaAvailabilitiesProvider : IAvailabilitiesProvider
    {
        private readonly IDoctorService _doctorService;
        private readonly IOnlineNutritionistService _onlineNutritionistService;
        private readonly ILocalizationService _localizationService;

        public TelemedicaAvailabilitiesProvider()
        {
            _doctorService = EngineContext.Current.Resolve<IDoctorService>();
            _onlineNutritionistService = EngineContext.Current.Resolve<IOnlineNutritionistService>();
            _localizationService = EngineContext.Current.Resolve<ILocalizationService>();
        }

        #region Utilities
        public bool CancelConsultationFreeIntervals(int doctorAppointmentId, string comment = "")
        {
            return true;
        }

        public async Task<IDictionary<int, DateTime?>> GetFirstAvailabilityForSpecialistIdsBySelectedAvailabilityFilters(List<int> onlineNutritionistIds, DateTime date, List<int> selectedHourIntervals, bool displayUnavailableDoctors, int locationId = 0, bool? isInClinic = null)
        {
            return _doctorService.GetFirstAvailabilityForSpecialistIdsBySelectedAvailabilityFilters(onlineNutritionistIds, date, selectedHourIntervals, displayUnavailableDoctors, locationId, isInClinic);
        }

        public List<DateTime> GetDaysWhenDoctorIsNotAvailableForServiceInMonth(int onlineNutritionistId, int serviceDuration, int month, int year)
        {
            // The service takes month and year before the duration, so the argument order differs
            // from this method's.
            return _doctorService.GetAllDaysServiceIsNotAvailableByMonthAndYear(onlineNutritionistId, month, year, serviceDuration).ToList();
        }

        public DateTime? GetFirstDateWhenDoctorIsAvailableForService(
            int onlineNutritionistId, int serviceDuration, DateTime date, List<int> selectedHourIntervals = null, int locationId = 0, bool? isInClinic = null)
        {
            return _doctorService.GetFirstDateWhenLongEnoughTimeSlotIsAvailableAfterDateBySpecialistId(onlineNutritionistId, serviceDuration, date, selectedHourIntervals, locationId, isInClinic);
        }

        public async Task<List<AvailableHourInterval>> GetHoursDoctorIsAvailableForServiceOnASpecificDate(int onlineNutritionistId, int serviceDuration, DateTime date, TimeSpan startHour, List<int> serviceLocationsIds, OnlineNutritionistTreatmentCourse treatmentCourse)
        {
            // A slot keeps its location id only when that location is in serviceLocationsIds;
            // otherwise it counts as online-only and gets the localized online-only label. Sorting
            // by LocationId.HasValue puts online-only slots (false) first, then orders by name.
            var availableHourIntervals = _doctorService.GetAllLongEnoughTimeSlotsByNutritionistIdAndDate(onlineNutritionistId, date, serviceDuration, startHour).Select(x => new AvailableHourInterval
            {
                Id = x.Id,
                StartHour = x.StartHour,
                LocationId = x.LocationId.HasValue && serviceLocationsIds.Contains(x.LocationId.Value) ? x.LocationId : null,
                LocationName = x.Location is null || !serviceLocationsIds.Contains((int)x.LocationId) ? _localizationService.GetResource("NutritionistProfile.Intervals.OnlineOnly") : x.Location.GetLocalized(y => y.Name)
            }).OrderBy(x => x.LocationId.HasValue).ThenBy(x => x.LocationName).ToList();

            var faceToFaceSessionTypeDb = _onlineNutritionistService.GetOnlineNutritionistSessionTypeByName(ConsultationType.FaceToFace.ToString());

            // True when the course has no session type other than face-to-face, including when it
            // has none; it then drops located slots whose location is not among the course's
            // locations, while keeping online-only slots at this step.
            var onlyFaceToFaceInterval = !treatmentCourse.TreatmentCourseSessionTypes.Any(x => x.SessionTypeId != faceToFaceSessionTypeDb.Id);
            if (onlyFaceToFaceInterval)
            {
                availableHourIntervals = availableHourIntervals.Where(x => x.LocationId == null || treatmentCourse.TreatmentCourseLocations.Any(y => y.LocationId == x.LocationId)).ToList();
            }

            // onlyOnlineInterval is true in exactly the same cases as onlyFaceToFaceInterval,
            // since both hold when every session type is face-to-face; for such a course the
            // branch below also drops the online-only slots, leaving only slots at the course's
            // locations.
            var onlyOnlineInterval = treatmentCourse.TreatmentCourseSessionTypes.All(x => x.SessionTypeId == faceToFaceSessionTypeDb.Id);
            var allSessionsAreNotFaceToFace = treatmentCourse.TreatmentCourseSessionTypes.All(x => x.SessionTypeId != faceToFaceSessionTypeDb.Id);

            // An empty session type list makes both flags true, and the if/else order sends it to
            // the first branch. A course mixing face-to-face with other types matches neither
            // branch and keeps every slot.
            if (onlyOnlineInterval)
            {
                availableHourIntervals = availableHourIntervals.Where(x => x.LocationId != null).ToList();
            }
            else if (allSessionsAreNotFaceToFace)
            {
                availableHourIntervals = availableHourIntervals.Where(x => x.LocationId == null).ToList();
            }


            return availableHourIntervals;
        }

        /// <summary>
        /// Decides whether the customer can book serviceDuration minutes starting at an interval
        /// and, on success, returns the ids of the consecutive intervals that would be used.
        /// </summary>
        public async Task<CheckIntervalResponse> IsDoctorAvailableOnSpecificDateAndTimeForCustomer(int onlineNutritionistId, int customerId, int startIntervalId, DateTime dateSelected, int hours, int minutes, int serviceDuration, int? serviceId, int? locationId)
        {
            var modifiedServiceInterval = false;

            DoctorScheduledAppointmentInterval startInterval = null;
            // A non-zero id selects the start interval directly; zero means it is looked up from
            // the date and the hours and minutes.
            if (startIntervalId != 0)
            {
                startInterval = _doctorService.GetDoctorScheduledAppointmentIntervalsById(startIntervalId);
            }
            else
            {
                startInterval = _doctorService.GetDoctorScheduledAppointmentIntervalForDateAndTime(onlineNutritionistId, dateSelected, new TimeSpan(hours, minutes, 0));
            }

            if (startInterval is null)
            {
                return new CheckIntervalResponse() { Success = false, MessageError = EnumMessages.HourError, Message = _localizationService.GetResource("appointment.hour.error") };
            }

            var customerPreexistentInterval = _doctorService.CustomerHasDoctorAppointmentForInterval(customerId, startInterval, serviceDuration);
            if (customerPreexistentInterval)
            {
                return new CheckIntervalResponse() { Success = false, MessageError = EnumMessages.AlreadyHaveAppointmentForThisInterval, Message = _localizationService.GetResource("Customer.Appointment.SameInterval.Warning") };
            }
            // On today's date, a start hour at or before the current local time (Compare returns
            // -1 or 0) marks the request as failing; the search still runs, but the result is an
            // interval error.
            if (dateSelected.Date == DateTime.Now.Date ? TimeSpan.Compare(startInterval.StartHour, DateTime.Now.TimeOfDay) < 1 : false)
            {
                modifiedServiceInterval = true;
            }

            var consultationDuration = _onlineNutritionistService.GetOneOffConsultationDurationForDate(onlineNutritionistId, dateSelected);
            // Rounds up, for example a 50-minute service with 30-minute consultations needs
            // Math.Ceiling(1.67) = 2 intervals.
            var numberOfConsecutiveIntervalsRequired = Math.Ceiling((double)serviceDuration / consultationDuration);
            var numberOfConsecutiveIntervalsAvailable = 0;
            var foundIntervals = new List<int>();

            // Candidates are the day's intervals whose id is at or above the start interval's,
            // beginning with the start interval itself, taken in the order the service returns
            // them; ids are thus treated as following schedule order.
            var onlyConsecutiveIntervals = from l in _doctorService.GetDoctorScheduledAppointmentIntervalsForDate(dateSelected, onlineNutritionistId)
                                           where l.Id >= startInterval.Id
                                           select l;

            var appointments = _doctorService.GetAppointmentsForDoctorAndDate(dateSelected, onlineNutritionistId);

            foreach (var interval in onlyConsecutiveIntervals)
            {
                // An interval used by an appointment, or marked DefaultGenerated or Busy, fails
                // the search only while the run is still short. Because this check comes before
                // the completion break, a blocked interval right after a full run does no harm.
                // For example, needing 2 with ids 10 and 11 free and 12 busy: 10 and 11 are added,
                // the count is already 2 at 12, so the loop breaks with success.
                if (appointments
                    .Where(q => q.AppointmentIntervals.Any(z => z.Id == interval.Id)).Any()
                    || interval.DefaultGenerated || interval.Busy)
                {
                    if (numberOfConsecutiveIntervalsAvailable < numberOfConsecutiveIntervalsRequired)
                    {
                        modifiedServiceInterval = true;
                        numberOfConsecutiveIntervalsAvailable = 0;
                        foundIntervals.Clear();
                        break;
                    }
                }

                if (numberOfConsecutiveIntervalsAvailable == numberOfConsecutiveIntervalsRequired) break;

                if (numberOfConsecutiveIntervalsAvailable < numberOfConsecutiveIntervalsRequired)
                {
                    foundIntervals.Add(interval.Id);
                    numberOfConsecutiveIntervalsAvailable++;
                }
            }

            // Running out of candidates first also fails, for example when only one interval
            // remains after the start and two are needed.
            if (numberOfConsecutiveIntervalsAvailable < numberOfConsecutiveIntervalsRequired)
            {
                modifiedServiceInterval = true;
            }

            if (modifiedServiceInterval)
            {
                return new CheckIntervalResponse() { Success = false, MessageError = EnumMessages.HourError, Message = _localizationService.GetResource("appointment.interval.error") };
            }

            return new CheckIntervalResponse() { Success = true, FoundIntervalsIds = foundIntervals };
        }
        #endregion
    }
}
