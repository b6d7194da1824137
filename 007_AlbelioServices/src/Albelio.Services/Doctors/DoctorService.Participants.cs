/*
 * Reads consultations for customers and online nutritionists from the consultation repository
 * through LINQ queries that the data provider translates into database queries. Each method first
 * returns an empty result for a zero identifier and skips the query. Each then builds a query from
 * status, participant, payment and appointment-date filters and adds optional filters only when
 * their argument is set. The methods share no state beyond the injected repositories, and they
 * need no particular call order.
 */
using Albelio.Core.Data;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.Common;
using Albelio.Services.Customers;
using Albelio.Services.Events;
using Albelio.Services.Helpers;
using Albelio.Services.Messages;
using Albelio.Services.OnlineNutritionists;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Common.CommandTrees.ExpressionBuilder;
using System.Data.SqlTypes;
using System.Linq;
using System.Linq.Expressions;

namespace Albelio.Services.Doctors
{
    public partial class DoctorService : IDoctorService
    {
        #region Methods
        /// <summary>
        ///  Gets current consultation for particular customer
        /// </summary>
        /// <param name="participantId">Customer identifier</param>
        /// <returns>Current cosnultation for distinct customer</returns>
        public virtual Consultation GetActiveConsultationByParticipantId(int participantId, bool onlyOnline = false)
        {
            // A zero identifier returns null straight away, so the query never runs.
            if (participantId == 0)
            {
                return null;
            }

            // Matches a customer through the participant rows, not through the consultation's own
            // CustomerId. With no ordering, the database decides which active consultation comes
            // back when several match.
            var result = _consultationRepository.Table
                .Where(x => x.ConsultationParticipants.Any(c => c.CustomerId == participantId) && x.ConsultationStatus == (int)ConsultationStatus.Active);

            if (onlyOnline)
            {
                // With onlyOnline set, the session type whose Name equals the LiveCall enum name
                // is looked up, and consultations of that type are left out of the result.
                var faceToFaceConsultationType = _onlineNutritionistSessionType.Table.FirstOrDefault(x =>
                    x.Name.Equals(ConsultationType.LiveCall.ToString()));
                return result.Where(x => x.ConsultationType != faceToFaceConsultationType.Id).FirstOrDefault();
            }
            else
                return result.FirstOrDefault();
        }

        public virtual IList<Consultation> GetConsultationsByOnlineNutritionistId(int nutritionistId, bool? isPaid = null)
        {
            if (nutritionistId == 0)
            {
                return new List<Consultation>();
            }
            var query = _consultationRepository.Table.Where(c => c.OnlineNutritionistId == nutritionistId);
            // A null isPaid applies no payment filter, so paid and unpaid consultations both come
            // back, newest CreatedOnUtc first.
            if (isPaid.HasValue)
            {
                query = query.Where(x => x.IsPaidByCustomer == isPaid);
            }
            query = query.OrderByDescending(c => c.CreatedOnUtc);
            return query.ToList();
        }

        public virtual IList<Consultation> GetConsultationsByOnlineNutritionistIdAndDays(int nutritionistId, List<ConsultationStatus> statuses, int daysSinceAppointment = 0)

        {
            if (nutritionistId == 0)
            {
                return new List<Consultation>();
            }

            // With no day window, the status filter is rebuilt to hold only ForScheduling, or to
            // be empty if the caller did not ask for it. An empty list matches nothing. Assigning
            // a new list leaves the caller's list unchanged.
            if (daysSinceAppointment == 0)
            {
                if (!statuses.Contains(ConsultationStatus.ForScheduling))
                    statuses = new List<ConsultationStatus>();
                else
                {
                    statuses = new List<ConsultationStatus>();
                    statuses.Add(ConsultationStatus.ForScheduling);
                }
            }
            // A nutritionist matches either as the consultation's owner or as any participant.
            // Only consultations paid by the customer are kept.
            var query = _consultationRepository.Table.Where(c => (c.OnlineNutritionistId == nutritionistId || c.ConsultationParticipants.Any(cp => cp.OnlineNutritionistId == nutritionistId))
                && c.IsPaidByCustomer
                && statuses.Contains((ConsultationStatus)c.ConsultationStatus));

            // DiffDays counts days from the appointment to now. With a window of 7, an appointment
            // 3 days ago gives 3 and is kept, and one 10 days ago gives 10 and is dropped. Future
            // appointments give negative values and always pass.
            if (daysSinceAppointment > 0)
            {
                var today = System.DateTime.Now;
                query = query
                    .Where(c => System.Data.Entity.DbFunctions.DiffDays(c.DoctorAppointment.AppointmentDate, today) < daysSinceAppointment);
            }
            // ForScheduling consultations are kept only when their appointment is today or later,
            // and other statuses pass unchanged.
            if (statuses.Contains(ConsultationStatus.ForScheduling))
            {
                query = query.Where(x => x.ConsultationStatus != (int)ConsultationStatus.ForScheduling || (x.ConsultationStatus == (int)ConsultationStatus.ForScheduling && x.DoctorAppointment.AppointmentDate >= System.DateTime.Today)); //filter

            }
            // Newest appointment date comes first. Ties on the same date are broken by the start
            // hour of the appointment's first interval.
            query = query.
                      OrderByDescending(c => c.DoctorAppointment.AppointmentDate)
                      .ThenByDescending(c => c.DoctorAppointment.AppointmentIntervals.FirstOrDefault().StartHour);
            return (query).ToList();
        }

        public virtual List<string> GetParticipantsByConsultationId(int consultationId)
        {
            if (consultationId == 0)
            {
                return new List<string>();
            }
            // Joins participant rows to customers on CustomerId and returns each participant's
            // name as first name, a space, then last name.
            return _consultationParticipantRepository.Table
                .Join(_customerRepository.Table,
                p => p.CustomerId,
                c => c.Id,
                (p, c) => new { p, c })
                .Where(h => h.p.ConsultationId == consultationId)
                .Select(h => h.c.FirstName + " " + h.c.LastName)
                .ToList();
        }

        public virtual bool VerifiedPacient(int customerId, int nutritionistId)
        {
            if (customerId == 0)
            {
                return false;
            }
            if (nutritionistId == 0)
            {
                return false;
            }
            // Only the consultation's own CustomerId counts here, so appearing as a participant
            // does not make a customer verified.
            var verifiedPatient = _consultationRepository.Table.Where(c => c.CustomerId == customerId && c.OnlineNutritionistId == nutritionistId).Count();
            if (verifiedPatient > 0)
            {
                return true;
            }
            return false;
        }

        public virtual Consultation GetLastConsultationForCustomerByOnlineNutritionistId(int customerId, int nutritionistId, int? daysInterval = null)
        {
            if (customerId == 0)
            {
                return null;
            }
            if (nutritionistId == 0)
            {
                return null;
            }
            // Customer and nutritionist can each match as owner or as participant, and only Ended
            // or Missed consultations qualify.
            var consultations = (_consultationRepository.Table.Include(x => x.ConsultationParticipants))
                .Where(c => (c.CustomerId == customerId || c.ConsultationParticipants.Any(cp => cp.CustomerId == customerId))
                 && (c.OnlineNutritionistId == nutritionistId || c.ConsultationParticipants.Any(cp => cp.OnlineNutritionistId == nutritionistId))
                 && (c.ConsultationStatus == (int)ConsultationStatus.Ended || c.ConsultationStatus == (int)ConsultationStatus.Missed));
            if (daysInterval.HasValue)
            {
                // For example, a daysInterval of 30 keeps appointments dated on or after today
                // minus 30 days, counted from midnight today.
                var maxIntervalForDisplayingConsDaysAgo = System.DateTime.Today.AddDays(-daysInterval.Value);
                consultations = consultations.Where(c => c.DoctorAppointment.AppointmentDate >= maxIntervalForDisplayingConsDaysAgo);
            }
            return consultations.OrderByDescending(c => c.StartDate).FirstOrDefault();
        }

        public virtual Consultation GetLastConsultationForCustomer(int customerId, int? daysInterval = null, int? nutritionistId = default(int?))
        {
            if (customerId == 0)
            {
                return null;
            }
            // Like the nutritionist-specific lookup, but the nutritionist filter applies only when
            // nutritionistId has a value, and consultations without an appointment are excluded.
            var consultations = (_consultationRepository.Table.Include(x => x.ConsultationParticipants))
                .Where(c => (c.CustomerId == customerId || c.ConsultationParticipants.Any(cp => cp.CustomerId == customerId))
                 && (c.ConsultationStatus == (int)ConsultationStatus.Ended || c.ConsultationStatus == (int)ConsultationStatus.Missed)
                 && c.DoctorAppointment != null
                 && (!nutritionistId.HasValue || c.OnlineNutritionistId == nutritionistId || c.ConsultationParticipants.Any(cp => cp.OnlineNutritionistId == nutritionistId)));
            if (daysInterval.HasValue)
            {
                var maxIntervalForDisplayingConsDaysAgo = System.DateTime.Today.AddDays(-daysInterval.Value);
                consultations = consultations.Where(c => c.DoctorAppointment.AppointmentDate >= maxIntervalForDisplayingConsDaysAgo);
            }
            // Latest StartDate wins, and null is returned when nothing matches.
            return consultations.OrderByDescending(c => c.StartDate).FirstOrDefault();
        }

        public virtual IList<Consultation> GetConsultationsForCustomer(int customerId)
        {
            // Unlike the list-returning methods above, a zero id here returns null rather than an
            // empty list.
            if (customerId == 0)
            {
                return null;
            }
            // Only Ended consultations that the customer owns are returned, newest StartDate
            // first. Participation alone does not match.
            return _consultationRepository.Table.Where(c => c.CustomerId == customerId && c.ConsultationStatus == (int)ConsultationStatus.Ended).OrderByDescending(c => c.StartDate).ToList();
        }
        #endregion
    } // class end
}
