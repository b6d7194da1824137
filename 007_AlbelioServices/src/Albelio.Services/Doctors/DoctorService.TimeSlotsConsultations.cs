/*
 * Finds free time slots of a specialist that are long enough for a service, and stores
 * consultations. Each slot query starts the same way. It collects the ids of intervals already
 * taken by active appointments, then loads the specialist's other slots that are neither busy nor
 * default-generated, sorted by date and start hour. That sorted list, an index and the smallest
 * treatment course duration go to CheckTimeSlotCoversServiceDuration, which decides slot by slot
 * whether the service fits. Consultation inserts and updates also publish entity events.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Albelio.Core.Caching;
using Albelio.Core.Data;
using Albelio.Core.Domain;
using Albelio.Core.Domain.Doctor;
using Albelio.Services.Configuration;
using Albelio.Services.Events;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.OnlineNutritionists;

namespace Albelio.Services.Doctors
{
    public partial class DoctorService : IDoctorService
    {
        #region Methods

        public DateTime? GetFirstDateWhenLongEnoughTimeSlotIsAvailableAfterDateBySpecialistId(int nutritionistId, int duration, DateTime startDate, List<int> selectedHourIntervals = null, int locationId = 0, bool? isInClinic = null)
        {
            // Interval ids booked by active appointments where the appointment itself or any of
            // its intervals belongs to this specialist; slots with these ids are excluded below.
            var scheduledAppointmentIntervalsForDoctor = _doctorAppointmentRepository.Table
                .Include(x => x.AppointmentIntervals)
                .Where(x => x.Active && (x.NutritionistId == nutritionistId || x.AppointmentIntervals.Any(y => y.NutritionistId == nutritionistId)))
                .SelectMany(x => x.AppointmentIntervals).Select(x => x.Id).ToList();

            // On the start date, slots count only from its time of day on; later dates count
            // whole. Slots tied to a disabled location are dropped, and slots without a location
            // are kept.
            var availableSlots = _doctorScheduledAppointmentIntervalRepository.Table.Where(x => x.NutritionistId == nutritionistId
                && !scheduledAppointmentIntervalsForDoctor.Any(y => x.Id == y)
                && (x.ForDate == startDate.Date && x.StartHour >= startDate.TimeOfDay || x.ForDate > startDate.Date)
                && !x.Busy
                && !x.DefaultGenerated
                && (x.LocationId == null || (x.LocationId != null && x.Location.Enabled)))
                .OrderBy(x => x.ForDate)
                .ThenBy(x => x.StartHour)
                .ToList();

            // With location 0, isInClinic true keeps only slots that have a location. A positive
            // location id keeps only that location, whatever isInClinic says. Location 0 with
            // isInClinic null or false keeps all slots.
            if (locationId == 0 && isInClinic.GetValueOrDefault())
            {
                availableSlots = availableSlots.Where(x => x.Location != null).ToList();
            }
            else if (locationId > 0)
            {
                availableSlots = availableSlots.Where(x => x.LocationId == locationId).ToList();
            }

            if (selectedHourIntervals != null && selectedHourIntervals.Any())
            {
                // Codes 12, 17 and 24 select morning (before 12:00), afternoon (12:00 up to 17:00)
                // and evening (17:00 on). For example, {12, 24} keeps slots at 9:30 and 18:00 and
                // drops one at 14:00. A list holding none of the three codes filters nothing.
                if (selectedHourIntervals.Contains(12) || selectedHourIntervals.Contains(17) || selectedHourIntervals.Contains(24))
                {
                    availableSlots = availableSlots.Where(x =>
                        (selectedHourIntervals.Contains(12) && x.StartHour.Hours < 12)
                        || (selectedHourIntervals.Contains(17) && x.StartHour.Hours >= 12 && x.StartHour.Hours < 17)
                        || (selectedHourIntervals.Contains(24) && x.StartHour.Hours >= 17)).ToList();
                }
            }

            // Smallest duration among the specialist's treatment courses; the coverage check gets
            // it along with the requested duration.
            var minDuration = _onlineNutritionistService.GetAllOnlineNutritionistTreatmentCoursesByOnlineNutritionistId(nutritionistId, true).Min(x => x.Duration);
            // The slots are in date and hour order, so the first slot that passes is the earliest
            // one.
            for (var i = 0; i < availableSlots.Count; i++)
            {
                if (CheckTimeSlotCoversServiceDuration(i, duration, availableSlots, minDuration))
                {
                    // The result is the slot's date plus its start hour, so a slot at 10:30 yields
                    // that date at 10:30. A slot with no date yields null.
                    var d = availableSlots[i].ForDate;
                    if (d != null)
                        return d.Value.Add(availableSlots[i].StartHour);
                    return d;
                }
            }

            return null;
        }

        public IList<DateTime> GetAllDaysServiceIsNotAvailableByMonthAndYear(int nutritionistId, int month, int year, int duration)
        {
            var scheduledAppointmentIntervalsForDoctor = _doctorAppointmentRepository.Table
                .Include(x => x.AppointmentIntervals)
                .Where(x => x.Active && (x.NutritionistId == nutritionistId || x.AppointmentIntervals.Any(y => y.NutritionistId == nutritionistId)))
                .SelectMany(x => x.AppointmentIntervals).Select(x => x.Id).ToList();

            // Free slots of the asked month from today on, with no location filter, so past days
            // of the month have no slots here.
            var scheduledAppointmentIntervals = _doctorScheduledAppointmentIntervalRepository.Table
                .Where(x => x.NutritionistId == nutritionistId
                    && !scheduledAppointmentIntervalsForDoctor.Any(y => x.Id == y)
                    && x.ForDate.Value.Year == year && x.ForDate.Value.Month == month
                    && x.ForDate >= DateTime.Today
                    && !x.Busy
                    && !x.DefaultGenerated)
                .OrderBy(x => x.ForDate)
                .ThenBy(x => x.StartHour)
                .ToList();
            var list = new List<DateTime>();
            var minDuration = _onlineNutritionistService.GetAllOnlineNutritionistTreatmentCoursesByOnlineNutritionistId(nutritionistId, true).Min(x => x.Duration);
            var pos = 0;
            // Walks the days of the month with a single cursor into the date-sorted slots. A day
            // goes into the result when none of its slots passes the check, including a day with
            // no slots at all.
            for (var day = 1; day <= DateTime.DaysInMonth(year, month); day++)
            {
                var daySlotsExists = false;
                // Moves past slots of earlier days and stops at the first slot of a later day,
                // which is left for that day.
                while (pos < scheduledAppointmentIntervals.Count && scheduledAppointmentIntervals[pos].ForDate.Value.Day <= day)
                {
                    if (scheduledAppointmentIntervals[pos].ForDate.Value.Day == day)
                    {
                        if (CheckTimeSlotCoversServiceDuration(pos, duration, scheduledAppointmentIntervals, minDuration))
                        {
                            daySlotsExists = true;
                            // A passing slot does not advance the cursor; on the next day the
                            // while loop sees that slot's earlier day and moves past it.
                            break;
                        }
                    }
                    pos++;
                }
                // For example, in a 30-day month where only day 5 has a passing slot, the other 29
                // days are returned.
                if (!daySlotsExists)
                    list.Add(new DateTime(year, month, day));
            }
            return list;
        }

        public IList<DoctorScheduledAppointmentInterval> GetAllLongEnoughTimeSlotsByNutritionistIdAndDate(int nutritionistId, DateTime date, int duration, TimeSpan startHour)
        {
            // Smallest treatment course duration. It feeds the coverage check and also sets how
            // many slots one booking spans.
            var diffInHours = _onlineNutritionistService.GetAllOnlineNutritionistTreatmentCoursesByOnlineNutritionistId(nutritionistId, true).Min(x => x.Duration);
            var currentTime = _dateTimeHelper.ConvertToUserTime(DateTime.Now, DateTimeKind.Local).TimeOfDay;
            var currentDate = _dateTimeHelper.ConvertToUserTime(DateTime.Now, DateTimeKind.Local).Date;

            // Only appointments on the asked date are checked for taken intervals, unlike the two
            // searches above, which check every active appointment.
            var scheduledAppointmentIntervalsForDoctorOnDate = _doctorAppointmentRepository.Table
                .Where(x => (x.NutritionistId == nutritionistId || x.AppointmentIntervals.Any(y => y.NutritionistId == nutritionistId))
                    && x.AppointmentDate == date.Date && x.Active)
                .SelectMany(x => x.AppointmentIntervals).Select(x => x.Id).ToList();

            // Free slots of the date that start at or after startHour; slots with a disabled
            // location are dropped.
            var scheduledAppointmentIntervals = _doctorScheduledAppointmentIntervalRepository.Table
                .Where(x =>
                    x.NutritionistId == nutritionistId
                    && !scheduledAppointmentIntervalsForDoctorOnDate.Contains(x.Id)
                    && x.ForDate == date.Date
                    && x.StartHour >= startHour
                    && !x.Busy
                    && !x.DefaultGenerated
                    && (x.Location == null || x.Location.Enabled))
                .OrderBy(x => x.ForDate)
                .ThenBy(x => x.StartHour)
                .ToList();

            // Returning early here also keeps the slot-length lookup below from indexing an empty
            // list.
            if (scheduledAppointmentIntervals.Count == 0)
                return new List<DoctorScheduledAppointmentInterval>();

            // The number of slots a booking spans is based on the first slot's length: for
            // example, 50 / 15 = 3.33, rounded up to 4.
            var numberOfAppointmentIntervalsCoverDuration = Math.Ceiling(
                (double)diffInHours / scheduledAppointmentIntervals[0].SlotDuration);

            // The latest time an appointment may end, in hours of the day, from the setting
            // Availability.MaxEndHour; 23 when it is not set.
            var latestTimeForMakingAppointment = TimeSpan.FromHours(_settingService.GetSettingByKey<int?>("Availability.MaxEndHour") ?? 23);

            var availableAppointmentIntervals = new List<DoctorScheduledAppointmentInterval>();
            for (var i = 0; i < scheduledAppointmentIntervals.Count; i++)
            {
                if (CheckTimeSlotCoversServiceDuration(i, duration, scheduledAppointmentIntervals, diffInHours))
                {
                    // The duration is added as minutes. A slot at 22:30 with 45 minutes ends at
                    // 23:15, so it is left out under the default 23:00.
                    if (scheduledAppointmentIntervals[i].StartHour.Add(TimeSpan.FromMinutes((double)duration)) <= latestTimeForMakingAppointment)
                    {
                        availableAppointmentIntervals.Add(scheduledAppointmentIntervals[i]);
                        // Skips the slots this booking would span. With a span of 4, after index 0
                        // the next index checked is 4, because the loop adds one more.
                        i += (int)numberOfAppointmentIntervalsCoverDuration - 1;
                    }
                }
            }

            return availableAppointmentIntervals;
        }

        /// <summary>
        /// Every slot of the specialist between the two values, both ends included, ordered by
        /// DisplayOrder rather than by time.
        /// </summary>
        public IList<DoctorScheduledAppointmentInterval> GetDoctorScheduledAppointmentIntervalsForDateInterval(DateTime weekStartDate, DateTime weekEndDate, int nutritionistId)
        {
            return _doctorScheduledAppointmentIntervalRepository.Table
                   .Where(q => weekStartDate <= q.ForDate && q.ForDate <= weekEndDate && q.NutritionistId == nutritionistId)
                   .OrderBy(q => q.DisplayOrder)
                   .ToList();
        }

        /// <summary>
        /// Default-generated slots that belong to no specialist.
        /// </summary>
        public IList<DoctorScheduledAppointmentInterval> GetDoctorScheduledAppointmentIntervalsDefault()
        {
            return _doctorScheduledAppointmentIntervalRepository.Table
                   .Where(q => q.DefaultGenerated == true && q.NutritionistId == null).ToList();
        }

        public virtual void InsertConsultation(Consultation consultation)
        {
            if (consultation == null)
                throw new ArgumentNullException("consultation");

            _consultationRepository.Insert(consultation);

            // Insert and update publish the entity event only after the repository call has
            // returned.
            _eventPublisher.EntityInserted(consultation);
        }

        public virtual void UpdateConsultation(Consultation consultation)
        {
            if (consultation == null)
                throw new ArgumentNullException("consultation");

            _consultationRepository.Update(consultation);

            _eventPublisher.EntityUpdated(consultation);
        }

        public virtual void DeleteConsultation(Consultation consultation)
        {
            if (consultation == null)
                throw new ArgumentNullException("consultation");

            // Soft delete: the row stays with Deleted set, and no event is published.
            consultation.Deleted = true;

            _consultationRepository.Update(consultation);
        }

        public void DeleteConsultationParticipant(ConsultationParticipant consultationParticipant)
        {
            if (consultationParticipant == null)
                throw new ArgumentNullException("consultationParticipant");

            // Participants, unlike consultations, are removed from the repository outright.
            _consultationParticipantRepository.Delete(consultationParticipant);
        }
        #endregion
    }
}
