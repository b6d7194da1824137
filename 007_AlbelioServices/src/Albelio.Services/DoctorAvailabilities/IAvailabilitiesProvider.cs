using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.DoctorAvailabilities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Albelio.Services.DoctorAvailabilities
{
    /// <summary>
    /// Several methods return nullable dates, and the dictionary returned for specialist ids has
    /// nullable values, so callers must handle a null date.
    /// </summary>
    public interface IAvailabilitiesProvider
    {
        /// <summary>
        /// Cancel booking intervals
        /// </summary>
        /// <param name="doctorAppointmentId"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        bool CancelConsultationFreeIntervals(int doctorAppointmentId, string comment = "");

        /// <summary>
        /// Gets first date when doctor is available for a specific service duration(first available date in date filter list)
        /// </summary>
        /// <param name="onlineNutritionistId"></param>
        /// <param name="serviceDuration"></param>
        /// <param name="date"></param>
        /// <param name="selectedHourIntervals"></param>
        /// <param name="locationId"></param>
        /// <param name="isInClinic"></param>
        /// <returns></returns>
        DateTime? GetFirstDateWhenDoctorIsAvailableForService(
            int onlineNutritionistId,
            int serviceDuration,
            DateTime date,
            List<int> selectedHourIntervals = null,
            int locationId = 0,
            bool? isInClinic = null
        );

        /// <summary>
        /// Gets days in month when doctor is not available for selected service
        /// </summary>
        /// <param name="onlineNutritionistId"></param>
        /// <param name="serviceDuration"></param>
        /// <param name="month"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        List<DateTime> GetDaysWhenDoctorIsNotAvailableForServiceInMonth(int onlineNutritionistId, int serviceDuration, int month, int year);

        /// <summary>
        /// Checks if doctor is available for Customer on selected date for selected interval
        /// </summary>
        /// <param name="onlineNutritionistId"></param>
        /// <param name="customerId"></param>
        /// <param name="dateSelected"></param>
        /// <param name="startIntervalId"></param>
        /// <param name="serviceDuration"></param>
        /// <param name="hours"></param>
        /// <param name="minutes"></param>
        /// <param name="serviceId"></param>
        /// <param name="locationId"></param>
        /// <returns></returns>
        Task<CheckIntervalResponse> IsDoctorAvailableOnSpecificDateAndTimeForCustomer(
            int onlineNutritionistId,
            int customerId,
            int startIntervalId,
            DateTime dateSelected,
            int hours,
            int minutes,
            int serviceDuration,
            int? serviceId,
            int? locationId
        );

        /// <summary>
        /// Gets free hours when Doctor is available for a specific service on a selected date
        /// </summary>
        /// <param name="onlineNutritionistId"></param>
        /// <param name="serviceDuration"></param>
        /// <param name="date"></param>
        /// <param name="startHour"></param>
        /// <param name="serviceLocationsIds"></param>
        /// <param name="treatmentCourse"></param>
        /// <returns>DTO containing the Start Interval and the Hours in that interval</returns>
        Task<List<AvailableHourInterval>> GetHoursDoctorIsAvailableForServiceOnASpecificDate(
            int onlineNutritionistId,
            int serviceDuration,
            DateTime date,
            TimeSpan startHour,
            List<int> serviceLocationsIds,
            OnlineNutritionistTreatmentCourse treatmentCourse
        );

        /// <summary>
        /// Gets First Date Availability For Specialist Ids By Selected Availability Filters
        /// </summary>
        /// <param name="onlineNutritionistIds"></param>
        /// <param name="date"></param>
        /// <param name="selectedHourIntervals"></param>
        /// <param name="displayUnavailableDoctors"></param>
        /// <param name="locationId"></param>
        /// <param name="isInClinic"></param>
        /// <returns></returns>
        Task<IDictionary<int, DateTime?>> GetFirstAvailabilityForSpecialistIdsBySelectedAvailabilityFilters(
            List<int> onlineNutritionistIds,
            DateTime date,
            List<int> selectedHourIntervals,
            bool displayUnavailableDoctors,
            int locationId,
            bool? isInClinic = null
        );
    }
}
