/*
 * Queries consultations that have doctor appointments, both for a customer's dashboard and for an
 * online nutritionist's schedule. Each method builds an Entity Framework query over the
 * consultation repository and narrows it by status, payment and appointment date. It then runs the
 * query with ToList or Any, so the filtering happens in the database. The customer query also
 * takes in consultations of customers the given customer represents, but only those created within
 * the representation period.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Data;
using Albelio.Core.Domain.Doctor;
using Albelio.Services.Customers;
using Albelio.Services.Doctors;
using Albelio.Services.Events;
using Albelio.Services.Helpers;
using Albelio.Services.Messages;
using Albelio.Services.Stores;

namespace Albelio.Services.Doctors
{
    public partial class DoctorService : IDoctorService
    {
        /// <summary>
        /// Returns New, paid, non-deleted consultations that have at least one appointment interval
        /// and that the customer owns, takes part in, or represents. An appointment ends at the
        /// first interval's start hour plus the chosen consultation type's duration in minutes. For
        /// example, a 10:00 start with a 30-minute duration ends at 10:30, so it counts as open at
        /// 10:20 and as ended at 10:31. A noOfAppointments of zero or less returns every match.
        /// </summary>
        public List<Consultation> GetOpenedConsultationsForDashboard(int customerId, int noOfAppointments = 0, bool openedWithinDuration = true)
        {
            var today = DateTime.Today;
            var now = _dateTimeHelper.ConvertToUserTime(DateTime.Now, DateTimeKind.Local).TimeOfDay;
            // Kept as a query so that its Any is translated into the same SQL statement as the
            // consultation filter.
            var representedCustomers =
                _customerService.GetCurrentRepresentedCustomersByLegalSupervisorIdAsQuery(customerId);
            var query = _consultationRepository.Table
                .Include(x => x.DoctorAppointment)
                .Include(x => x.ConsultationParticipants)
                .Where(x => x.CustomerId == customerId
                            || x.ConsultationParticipants.Any(cp => cp.CustomerId == customerId)
                            || representedCustomers.Any(y =>
                                y.RepresentedCustomerId == x.CustomerId
                                && y.StartingFromDateUtc <= x.CreatedOnUtc
                                && (!y.UntilDateUtc.HasValue || x.CreatedOnUtc <= y.UntilDateUtc.Value))
                    )
                .Where(x => x.IsPaidByCustomer && !x.Deleted && x.ConsultationStatus == (int)ConsultationStatus.New &&
                            x.DoctorAppointment != null && x.DoctorAppointment.AppointmentIntervals.Any());

            if (openedWithinDuration)
            {
                // Any later day qualifies; on the current day, the computed end must not yet have
                // passed the user's local time of day.
                query = query.Where(x => (x.DoctorAppointment.AppointmentDate > today ||
                                          (x.DoctorAppointment.AppointmentDate == today &&
                                          DbFunctions.AddMinutes(x.DoctorAppointment.AppointmentIntervals.FirstOrDefault().StartHour, x.ChosenDoctorConsultationType.Duration) >= now)));
            }
            else
            {
                // The mirror case: an earlier day, or the current day with an end time already
                // past.
                query = query.Where(x => (x.DoctorAppointment.AppointmentDate < today || 
                                          (x.DoctorAppointment.AppointmentDate == today &&
                                          DbFunctions.AddMinutes(x.DoctorAppointment.AppointmentIntervals.FirstOrDefault().StartHour, x.ChosenDoctorConsultationType.Duration) < now)));

            }

            // Ordering happens before Take, so a limit keeps the earliest appointments.
            query = query.OrderBy(x => x.DoctorAppointment.AppointmentDate)
                .ThenBy(x => x.DoctorAppointment.AppointmentIntervals.FirstOrDefault().StartHour);

            if (noOfAppointments > 0)
            {
                query = query.Take(noOfAppointments);
            }
            
            return query.ToList();
        }

        /// <summary>
        /// Matches Pending consultations, paid or not by default, where the nutritionist is the
        /// main one or a participant and the appointment date is tomorrow or later.
        /// </summary>
        public List<Consultation> GetFutureAppointmentsByOnlineNutritionistId(int nutritionistId, int? daysInterval = null, 
            bool? isPaid = null, bool? customerNotAnonymyzed = null)
        {
            var tomorrow = DateTime.Now.Date.AddDays(1);
            
            var query = _consultationRepository.Table
                .Include(x => x.DoctorAppointment)
                .Where(x =>
                    (x.OnlineNutritionistId == nutritionistId || x.ConsultationParticipants.Any(y => y.OnlineNutritionistId == nutritionistId))
                    && x.DoctorAppointmentId != null
                    && x.DoctorAppointment.AppointmentDate >= tomorrow
                    && x.ConsultationStatus == (int)ConsultationStatus.Pending
                );
            
            if (daysInterval.HasValue)
            {
                // The bound uses DateTime.Now, which carries the current time of day. With
                // daysInterval 7 at 14:00, the bound is 14:00 seven days ahead.
                var lastDayOfInterval = DateTime.Now.AddDays(daysInterval.Value);
                query = query.Where(x => x.DoctorAppointment.AppointmentDate <= lastDayOfInterval);
            }

            if (isPaid.HasValue)
            {
                query = query.Where(x => x.IsPaidByCustomer == isPaid);
            }

            // A false value filters nothing, the same as null.
            if (customerNotAnonymyzed.HasValue && customerNotAnonymyzed.Value)
            {
                query = query.Where(x => !x.Customer.IsAnonymized);
            }

            return query.OrderBy(x => x.DoctorAppointment.AppointmentDate).ToList();
        }

        /// <summary>
        /// No date condition is applied, so any paid Pending consultation with an appointment
        /// counts. Only the main nutritionist is matched, not participants.
        /// </summary>
        public virtual bool OnlineNutritionistHasFutureAppointments(int onlineNutritionistId)
        {
            return _consultationRepository.Table
                .Any(x => x.OnlineNutritionistId == onlineNutritionistId
                          && x.DoctorAppointment != null
                          && x.IsPaidByCustomer
                          && x.ConsultationStatus == (int)ConsultationStatus.Pending);
        }

        /// <summary>
        /// Uses the same filter as the check above but returns the rows. DoctorAppointment is not
        /// eagerly included here.
        /// </summary>
        public List<Consultation> GetFutureAppointmentsIncludingCurrentDayByOnlineNutritionistId(int onlineNutritionistId)
        {
            return _consultationRepository.Table
                .Where(x => x.OnlineNutritionistId == onlineNutritionistId
                            && x.DoctorAppointment != null
                            && x.IsPaidByCustomer
                            && x.ConsultationStatus == (int)ConsultationStatus.Pending)
                .ToList();
        }

        /// <summary>
        /// Returns paid Pending consultations with today's date for non-anonymized customers,
        /// matching the nutritionist as the main one or as a participant.
        /// </summary>
        public List<Consultation> GetWaitingPatientsByOnlineNutritionistID(int nutritionistId)
        {
            return _consultationRepository.Table
                .Include(x => x.DoctorAppointment)
                .Where(x =>
                    (x.OnlineNutritionistId == nutritionistId || x.ConsultationParticipants.Any(y => y.OnlineNutritionistId == nutritionistId))
                    && x.DoctorAppointmentId != null
                    && x.DoctorAppointment.AppointmentDate == DateTime.Today
                    && x.ConsultationStatus == (int)ConsultationStatus.Pending
                    && x.IsPaidByCustomer
                    && !x.Customer.IsAnonymized
                )
                .ToList();
        }

        /// <summary>
        /// Matches only the main nutritionist and applies no payment or anonymization filter,
        /// unlike the waiting-patients query.
        /// </summary>
        public List<Consultation> GetNextDayAppointmentsByOnlineNutritionistID(int nutritionistId)
        {
            var tomorrow = DateTime.Today.AddDays(1);
            
            return _consultationRepository.Table
                .Include(x => x.DoctorAppointment)
                .Where(x =>
                    x.OnlineNutritionistId == nutritionistId
                    && x.DoctorAppointmentId != null
                    && x.DoctorAppointment.AppointmentDate == tomorrow
                    && x.ConsultationStatus == (int)ConsultationStatus.Pending
                )
                .ToList();
        }
    }
}
