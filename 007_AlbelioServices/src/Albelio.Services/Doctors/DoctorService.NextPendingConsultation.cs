/*
 * Looks up consultations for the online nutritionist pages. One method returns the ids of
 * customers in a nutritionist's recent paid consultations, and the other returns a customer's next
 * pending appointment with a given nutritionist. Both match the nutritionist or customer either as
 * the consultation's owner or through its participant rows. Both also require the consultation to
 * be paid for.
 */
using Albelio.Core.Data;
using Albelio.Core.Domain.Doctor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Albelio.Services.Events;
using System.Data.Entity;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Orders;
using Albelio.Services.Media;
using Albelio.Services.Customers;
using Albelio.Services.Configuration;
using Albelio.Core.Domain.OnlineNutritionists;

namespace Albelio.Services.Doctors
{
    public partial class DoctorService : IDoctorService
    {
        #region Methods
        
        /// <summary>
        /// Collects the owning customers and the non-practitioner participants of matching
        /// consultations. It returns their distinct ids, sorted by last name.
        /// </summary>
        public virtual List<int> GetCustomerIdsWithConsultationsForOnlineNutritionist(int nutritionistId)
        {
            // A zero id returns an empty list without touching the database.
            if (nutritionistId == 0)
            {
                return new List<int>();
            }
            var consultationStatuses = new List<ConsultationStatus> { ConsultationStatus.Active, ConsultationStatus.Pending, ConsultationStatus.DocSchedPending, ConsultationStatus.AppointmentNotYet };

            var maxIntervalForDisplayingPatient= _onlinePractitionerSettings.MaxIntervalForDisplayingPatient;

            // With a setting of 7 and today the 10th, the cutoff is the 3rd, so appointments dated
            // on or after the 3rd match, including future ones.
            var maxIntervalForDisplayingPatientDaysAgo = DateTime.Today.AddDays(-maxIntervalForDisplayingPatient);
            var query =
                from c in _consultationRepository.Table.Include(x => x.ConsultationParticipants)
                where (c.OnlineNutritionistId == nutritionistId || c.ConsultationParticipants.Any(cp => cp.OnlineNutritionistId == nutritionistId)) &&
                    c.IsPaidByCustomer && consultationStatuses.Contains((ConsultationStatus)c.ConsultationStatus)
                    && (c.DoctorAppointment != null && c.DoctorAppointment.AppointmentDate >= maxIntervalForDisplayingPatientDaysAgo)
                select c;

            // The query runs here, and anonymized owners are dropped before the participant
            // customers are added.
            var customers = query.Select(x => x.Customer).Where(c => !c.IsAnonymized).Distinct().ToList();

            // Uses the consultation query as a subquery. Participant rows with no nutritionist id
            // are the non-practitioner participants.
            var consultations = _consultationParticipantRepository.Table.Where(x => x.OnlineNutritionistId == null && query.Any(y=>y.Id == x.ConsultationId));
            //plus the customers taking part in those consultations without being practitioners
            foreach (var cons in consultations)
            {
                // A customer can be added twice, once as owner and once as participant, or once
                // per consultation. The Distinct below collapses these.
                customers.Add(cons.Customer);
            }

            // Sorts the customer entities by last name before projecting to ids, so the ids come
            // out in that name order.
            return customers.OrderBy(x => x.LastName)
                            .Select(c => c.Id)
                            .Distinct()
                            .ToList();
        }

        /// <summary>
        /// Desc: Gets the customer's next pending 'active' paid consultation that was booked with a doctor,
        ///       later today or on a following day (or on any day from today on, when anyFutureCons is set).
        /// </summary>
        /// <param name="customerId">The customer ID</param>
        /// <param name="nutritionistId">The nutritionist (doctor) ID</param>
        /// <param name="anyFutureCons">Whether any consultation from today on is accepted, regardless of the current time</param>
        /// <returns>An active consultation for that customer to talk with the doctor</returns>
        public Consultation GetNextPendingConsultation(int customerId, int nutritionistId, bool anyFutureCons =false)
        {
            // Either id being zero gives null, as if nothing were found.
            if (customerId == 0 || nutritionistId == 0)
            {
                return null;
            }

            // Today and the current time are read once, so every filter below compares against the
            // same moment.
            var today = DateTime.Today;
            var currentTime = DateTime.Now.TimeOfDay;
            var tomorrow = today.AddDays(1);

            var query = from c in _consultationRepository.Table
                        where (c.CustomerId == customerId ||
                                c.ConsultationParticipants.Any(y => y.CustomerId == customerId)
                              ) &&
                                (c.OnlineNutritionistId == nutritionistId ||
                                c.ConsultationParticipants.Any(y=>y.OnlineNutritionistId == nutritionistId)
                                ) &&
                                c.ConsultationStatus == (int)ConsultationStatus.Pending &&
                                c.IsPaidByCustomer &&
                                c.DoctorAppointment != null &&
                                c.DoctorAppointment.AppointmentIntervals.Any()
                        select c;
            
            // Example: at 14:00, a today appointment whose earliest interval starts at 13:30 is
            // excluded, one starting at 15:00 is kept, and any appointment from tomorrow on is
            // kept.
            if (!anyFutureCons)
            {
                query = from q in query
                        where (q.DoctorAppointment.AppointmentDate == today && (q.DoctorAppointment.AppointmentIntervals.OrderBy(c => c.StartHour).FirstOrDefault().StartHour >= currentTime)) ||
                                q.DoctorAppointment.AppointmentDate >= tomorrow
                        select q;
            }
            else
            {
                // Any appointment from today on is accepted, even if its hours have passed.
                query = from q in query
                        where q.DoctorAppointment.AppointmentDate >= today
                        select q;
            }

            // Picks the earliest appointment date, then the first interval's start hour. It
            // returns null when nothing matches.
            return query.OrderBy(x => x.DoctorAppointment.AppointmentDate)
                        .ThenBy(x => x.DoctorAppointment.AppointmentIntervals.FirstOrDefault().StartHour)
                        .FirstOrDefault();
        }
        #endregion
    }
}
