/*
 * Read-only queries over consultations, doctor appointments and availability intervals, feeding a
 * doctor's schedule views and an admin consultation list. Each method builds a LINQ query on a
 * repository's Table, adds filters only when a parameter carries a value, and then materializes it
 * with ToList or passes it to a PagedList, so the filtering runs in the database. No method here
 * writes data, and the only shared state is the injected repositories and date-time helper, so the
 * methods can be called in any order. Date handling differs between methods: some compare against
 * local DateTime.Now, others convert through the helper first.
 */
using Albelio.Core.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Domain.Doctor;
using Albelio.Services.Helpers;
using System.Data.Entity;

namespace Albelio.Services.Doctors
{
    public partial class DoctorService : IDoctorService
    {
        #region Methods

        /// <summary>
        /// Gets today's appointments by Doctor's Id
        /// </summary>
        /// <param name="nutritionistId">Id of the Doctor</param>
        /// <returns></returns>
        public List<Consultation> GetTodaysAppointmentsByOnlineNutritionistID(int nutritionistId)
        {
            // Matches today by comparing year, month and day separately with DateTime.Now, so the
            // appointment's time of day is ignored. Only consultations with a linked appointment
            // and status Paid are kept. Include loads DoctorAppointment together with each
            // consultation, so callers can read it without a further query.
            return _consultationRepository.Table.Include(x => x.DoctorAppointment)
                     .Where(x => x.OnlineNutritionistId == nutritionistId && x.DoctorAppointmentId != null &&
                     x.DoctorAppointment.AppointmentDate.Year == DateTime.Now.Year && x.DoctorAppointment.AppointmentDate.Month == DateTime.Now.Month &&
                     x.DoctorAppointment.AppointmentDate.Day == DateTime.Now.Day && x.ConsultationStatus == (int)ConsultationStatus.Paid).ToList();
        }

        /// <summary>
        /// Uses the same day matching as the method above but for a caller-supplied date and with
        /// no status filter. A date at 18:30 still matches an appointment at 09:00 on the same day,
        /// whatever its status.
        /// </summary>
        public List<Consultation> GetAllAppointmentsByOnlineNutritionistIdAndDate(int nutritionistId, DateTime date)
        {
            return _consultationRepository.Table.Include(x => x.DoctorAppointment)
                     .Where(x => x.OnlineNutritionistId == nutritionistId && x.DoctorAppointmentId != null &&
                     x.DoctorAppointment.AppointmentDate.Year == date.Year && x.DoctorAppointment.AppointmentDate.Month == date.Month &&
                     x.DoctorAppointment.AppointmentDate.Day == date.Day).ToList();
        }

        /// <summary>
        /// Gets Doctor's appointments by his identifier
        /// </summary>
        /// <param name="date"></param>
        /// <param name="nutritionistId"></param>
        /// <param name="isPaid"></param>
        /// <param name="consultationStatuses"></param>
        /// <returns></returns>
        public IList<Consultation> GetDoctorConsultationForDate(DateTime date, int nutritionistId, bool? isPaid = null, List<ConsultationStatus> consultationStatuses = null)
        {
            // Unlike the day-based methods, this compares the whole DateTime for equality, so only
            // appointments starting at exactly that instant match. The doctor counts either as the
            // consultation's own nutritionist or as one of its participants.
            var consultations = _consultationRepository.Table.Include(x => x.DoctorAppointment)
                .Where(q => q.DoctorAppointmentId.HasValue && date == q.DoctorAppointment.AppointmentDate &&
                            (q.OnlineNutritionistId == nutritionistId || q.ConsultationParticipants.Any(cp=>cp.OnlineNutritionistId == nutritionistId)));

            // A null isPaid leaves both paid and unpaid consultations in the result.
            if (isPaid.HasValue)
            {
                consultations = consultations.Where(x => x.IsPaidByCustomer == isPaid.Value);
            }

            // An empty list is treated like null and applies no status filter, rather than
            // filtering down to nothing.
            if (consultationStatuses != null && consultationStatuses.Any())
            {
                // The stored status is an int, so it is cast to the enum before being compared
                // with the requested list.
                consultations = consultations.Where(x => consultationStatuses.Contains((ConsultationStatus)x.ConsultationStatus));
            }

            return consultations.ToList();
        }

        /// <summary>
        /// Gets Doctor's appointments by his identifier
        /// </summary>
        /// <param name="weekStartDate"></param>
        /// <param name="weekEndDate"></param>
        /// <param name="nutritionistId"></param>
        /// <returns></returns>
        public IList<Consultation> GetDoctorConsultationForDateInterval(DateTime weekStartDate, DateTime weekEndDate, int nutritionistId)
        {
            // Both bounds are inclusive. If weekEndDate is midnight of the last day, later
            // appointments on that day fall outside the range. Participants are not matched here,
            // only the consultation's own nutritionist.
            var consultations = _consultationRepository.Table.Include(x => x.DoctorAppointment)
                .Where(q => q.DoctorAppointmentId.HasValue && weekStartDate <= q.DoctorAppointment.AppointmentDate &&
                    q.DoctorAppointment.AppointmentDate <= weekEndDate && q.OnlineNutritionistId == nutritionistId);

            return consultations.ToList();
        }

        /// <summary>
        /// Get last consultation date for online Doctor
        /// </summary>
        /// <param name="nutritionistId">Id of the Doctor</param>
        public DateTime? GetLastConsultationDateForOnlineNutritionistId(int nutritionistId)
        {
            // Sorts the doctor's appointments newest first and takes the top one, returning null
            // when there are none. Future appointments are included, so the result is the latest
            // scheduled date, not the latest past one.
            return _doctorAppointmentRepository.Table.OrderByDescending(x => x.AppointmentDate).Where(x => x.NutritionistId == nutritionistId).FirstOrDefault()?.AppointmentDate;
        }

        /// <summary>
        /// Get last set availability date for online Doctor
        /// </summary>
        /// <param name="nutritionistId">Id of the Doctor</param>
        public DateTime? GetLastSetAvailabilityDateForOnlineNutritionistId(int nutritionistId)
        {
            // Grouping by date and the DefaultGenerated flag gives a date with both kinds of
            // interval two groups. Dropping the default-generated groups leaves the latest date
            // that has a non-default interval, or null if there is none.
            return _doctorScheduledAppointmentIntervalRepository.Table.Where(x => x.NutritionistId == nutritionistId)
                    .GroupBy(x => new { x.ForDate, x.DefaultGenerated })
                    .OrderByDescending(x => x.Key.ForDate)
                    .Where(x => !x.Key.DefaultGenerated)
                    .FirstOrDefault()?.Key.ForDate;
        }

        /// <summary>
        /// Gets consultations by identifiers
        /// </summary>
        /// <param name="consultationsIds">Consultation identifiers</param>
        /// <returns></returns>
        public List<Consultation> GetConsultationsByIds(int[] consultationsIds)
        {
            // An empty array yields an empty list. Duplicate ids still return each matching
            // consultation once, because the array only acts as a filter.
            return _consultationRepository.Table.Where(x => consultationsIds.Contains(x.Id)).ToList();
        }

        /// <summary>
        /// Gets the consultations still waiting for an answer whose start date has passed
        /// </summary>
        /// <returns>Consultation list</returns>
        public List<Consultation> GetPastOpenedConsultations(int doctorId = 0)
        {
            // Midnight of today in the user's time zone, used as the cutoff for past start dates.
            var today = _dateTimeHelper.ConvertToUserTime(DateTime.Now, DateTimeKind.Local).Date;

            // DiffDays(start, today) > 0 keeps only start dates on an earlier calendar day than
            // today. A start yesterday at 23:00 gives 1 and is included; a start earlier today
            // gives 0 and is not.
            var query = _consultationRepository.Table
                .Where(x => !x.Deleted && x.ConsultationStatus == (int)ConsultationStatus.WaitingAnswer &&
                    x.StartDate.HasValue && DbFunctions.DiffDays(x.StartDate.Value, today) > 0);

            // A doctorId of zero or less keeps consultations for all doctors.
            if (doctorId > 0)
            {
                query = query.Where(x => x.OnlineNutritionistId == doctorId);
            }

            return query.ToList();
        }

        /// <summary>
        /// Gets all consultations
        /// </summary>
        /// <param name="appointmentFromUtc">Filter by appointment date; null to load all records</param>
        /// <param name="appointmentToUtc">Filter by appointment date; null to load all records</param>
        /// <param name="createdFromUtc">Filter by record creation date; null to load all records</param>
        /// <param name="createdToUtc">Filter by record creation date; null to load all records</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <param name="requireClinicVisit">Require clinic visit</param>
        /// <param name="consultationStatus">Current phase</param>
        /// <param name="price">Cost</param>
        /// <param name="deleted">Deleted</param>
        /// <param name="isPaid">Is consultation paid</param>
        /// <param name="customerFirstName">Consultation customer's first name</param>
        /// <param name="customerLastName">Consultation customer's last name</param>
        /// <param name="doctorFirstName">Consultation doctor's first name</param>
        /// <param name="doctorLastName">Consultation doctor's last name</param>
        /// <param name="consultationStatuses">Statuses of the looking consultations</param>
        /// <returns>Consultation</returns>
        public IPagedList<Consultation> GetAllConsultations(DateTime? appointmentFromUtc = null,
            DateTime? appointmentToUtc = null, DateTime? createdFromUtc = null, DateTime? createdToUtc = null, int requireClinicVisit = 0,
            int consultationStatus = 0, decimal price = 0, bool? deleted = null, bool? isPaid = null, string customerFirstName = null, string customerLastName = null,
            string doctorFirstName = null, string doctorLastName = null, int pageIndex = 0,
            int pageSize = int.MaxValue, int[] consultationStatuses = null)
        {
            var query = _consultationRepository.Table
                .Where(x => !x.Deleted);

            if (appointmentFromUtc.HasValue)
            {
                // Both appointment bounds are inclusive.
                query = query.Where(c => appointmentFromUtc.Value <= c.DoctorAppointment.AppointmentDate);
            }

            if (appointmentToUtc.HasValue)
            {
                query = query.Where(c => appointmentToUtc.Value >= c.DoctorAppointment.AppointmentDate);
            }

            if (createdFromUtc.HasValue)
            {
                // The created range is inclusive at the start and exclusive at the end. Midnight
                // Monday to the next midnight Monday therefore covers exactly seven days, without
                // overlapping the following week.
                query = query.Where(c => createdFromUtc.Value <= c.CreatedOnUtc);
            }

            if (createdToUtc.HasValue)
            {
                query = query.Where(c => createdToUtc.Value > c.CreatedOnUtc);
            }

            if (deleted.HasValue)
            {
                query = query.Where(c => c.Deleted == deleted);
            }

            if (isPaid.HasValue)
            {
                query = query.Where(c => c.IsPaidByCustomer == isPaid);
            }

            // Price acts as a minimum: 50 returns consultations whose final cost is 50 or more.
            // Zero or a negative value disables the filter.
            if (price > 0)
            {
                query = query.Where(x => x.FinalCost >= price);
            }

            // Any value other than Yes or No, such as the default 0, applies no clinic-visit
            // filter.
            if (requireClinicVisit == (int)RequireClinicVisitFilter.Yes)
            {
                query = query.Where(c => c.RequireClinicVisit == true);
            }
            else if (requireClinicVisit == (int)RequireClinicVisitFilter.No)
            {
                query = query.Where(c => c.RequireClinicVisit == false);
            }

            // A single positive status takes precedence and the list is then ignored. A list
            // containing Undefined is treated as no status filter at all.
            if (consultationStatus > 0)
            {
                query = query.Where(x => x.ConsultationStatus == consultationStatus);
            }
            else if (consultationStatuses != null && consultationStatuses.Length > 0 && !consultationStatuses.Any(x=>x == (int)ConsultationStatus.Undefined))
            {
                query = query.Where(x => consultationStatuses.Contains(x.ConsultationStatus));
            }

            // The name filters are substring matches, applied only when the text is non-empty.
            if (!String.IsNullOrEmpty(customerFirstName))
            {
                query = query.Where(x => x.Customer.FirstName.Contains(customerFirstName));
            }

            if (!String.IsNullOrEmpty(customerLastName))
            {
                query = query.Where(x => x.Customer.LastName.Contains(customerLastName));
            }

            if (!String.IsNullOrEmpty(doctorFirstName))
            {
                query = query.Where(x => x.OnlineNutritionist.FirstName.Contains(doctorFirstName));
            }

            if (!String.IsNullOrEmpty(doctorLastName))
            {
                query = query.Where(x => x.OnlineNutritionist.LastName.Contains(doctorLastName));
            }

            // Newest records come first. A fixed order is set before paging, so page boundaries
            // stay consistent between requests.
            query = query.OrderByDescending(c => c.CreatedOnUtc);

            // The ordered query is passed on unmaterialized. With the defaults of pageIndex 0 and
            // pageSize int.MaxValue, the caller asks for one page holding every match.
            return new PagedList<Consultation>(query, pageIndex, pageSize);
        }

        /// <summary>
        /// Returns the paid, non-deleted consultations created from the start of the current local
        /// month up to now, as a list rather than a number.
        /// </summary>
        public IList<Consultation> GetPaidConsultationsCountForCurrentMonth()
        {
            // The month start is local midnight on the 1st. It is converted to UTC so that it
            // compares correctly with CreatedOnUtc. For a zone two hours ahead of UTC, it becomes
            // 22:00 UTC on the previous month's last day.
            var firstDayOfCurrentMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            var firstDayOfCurrentMonthUtcTime = _dateTimeHelper.ConvertToUtcTime(firstDayOfCurrentMonth, DateTimeKind.Local);

            // The UtcNow upper bound leaves out any record stamped after the moment of the query.
            var query = _consultationRepository.Table.Where(x => x.CreatedOnUtc >= firstDayOfCurrentMonthUtcTime &&
                !x.Deleted && x.CreatedOnUtc <= DateTime.UtcNow && x.IsPaidByCustomer);

            return query.ToList();
        }

        /// <summary>
        /// Gets finished consultations for current month
        /// </summary>
        /// <returns></returns>
        public IList<Consultation> GetFinishedConsultationsForCurrentMonth()
        {
            // Unlike the method above, this compares appointment dates with local time and does no
            // UTC conversion.
            var now = DateTime.Now;
            var firstDayOfCurrentMonth = new DateTime(now.Year, now.Month, 1);

            // Finished means Accepted or AnswerGiven, with an appointment falling between local
            // midnight on the 1st and the current moment, both bounds inclusive.
            var query = _consultationRepository.Table
                .Where(x => (x.ConsultationStatus == (int)ConsultationStatus.Accepted || x.ConsultationStatus == (int)ConsultationStatus.AnswerGiven) &&
                            x.DoctorAppointment != null && !x.Deleted && x.DoctorAppointment.AppointmentDate >= firstDayOfCurrentMonth && x.DoctorAppointment.AppointmentDate <= DateTime.Now);

            return query.ToList();
        }

        #endregion
    }
}
