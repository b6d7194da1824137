/*
 * Answers patient-related questions for a doctor by running LINQ queries against the consultation
 * and shared-patient repositories; each method builds its query, narrows it by customer, doctor,
 * payment and status, and returns a flag or a list. Several list methods take an optional status
 * list, where null means no status filter. Each method returns false or an empty list right away
 * when its checked id is zero, without touching a repository.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Catalog;
using Albelio.Core;
using Albelio.Services.Media;
using Albelio.Services.Localization;
using Albelio.Services.Messages;
using Albelio.Core.Domain.Security;
using Albelio.Services.Customers;
using System.Collections;
using Albelio.Services.OnlineNutritionists;

namespace Albelio.Services.Doctors
{
    public partial class DoctorService : IDoctorService
    {
        #region Methods
        /// <summary>
        /// True when a paid consultation with an appointment links this doctor and this customer
        /// and the appointment date falls inside the configured display window.
        /// </summary>
        public virtual bool CustomerHasConsultationsHistoryWithDoctor(int doctorId, int customerId)
        {
            // default(int) is 0, so a zero doctor id returns false without a query.
            if (doctorId == default(int))
                return false;

            var consultationStatuses = new List<ConsultationStatus>
            {
                ConsultationStatus.Finished,
                ConsultationStatus.Pending,
                ConsultationStatus.NotRecovered,
                ConsultationStatus.ManuallyChanged,
            };

            var maxIntervalForDisplayingPatient = _onlinePractitionerSettings.MaxIntervalForDisplayingPatient;
            // The window starts at local midnight: with a setting of 30 and today the 31st,
            // appointments dated the 1st or later still count.
            var maxIntervalForDisplayingPatientDaysAgo = DateTime.Today.AddDays(-maxIntervalForDisplayingPatient);


            // The doctor may be the main nutritionist or any participant, and likewise the
            // customer may be the main customer or a participant, so group consultations match
            // from either side.
            return _consultationRepository.Table
                .Include(x => x.ConsultationParticipants)
                .Any(x => (x.OnlineNutritionistId == doctorId || x.ConsultationParticipants.Any(cp => cp.OnlineNutritionistId == doctorId)) &&
                (x.CustomerId == customerId || x.ConsultationParticipants.Any(p => p.CustomerId == customerId)) &&
                x.IsPaidByCustomer &&
                consultationStatuses.Contains((ConsultationStatus)x.ConsultationStatus) &&
                x.DoctorAppointment != null &&
                x.DoctorAppointment.AppointmentDate >= maxIntervalForDisplayingPatientDaysAgo);
        }

        /// <summary>
        /// True only while a share to this doctor is active: the current UTC time lies between the
        /// share's start and end dates, both ends inclusive.
        /// </summary>
        public virtual bool DoctorHasSharedAccessToPatient(int doctorId, int customerId)
        {
            if (doctorId == default(int))
                return false;

            var today = DateTime.UtcNow;
            
            return _sharedPatientRepository.Table
                .Any(x => x.ShareStartDate <= today &&
                x.ShareEndDate >= today &&
                x.SharedToPractitionerId == doctorId &&
                x.SharedPatientId == customerId);
        }

        public virtual IList<Consultation> GetUnpaidConsultations()
        {
            return _consultationRepository.Table
                .Where(x => !x.IsPaidByCustomer)
                .ToList();
        }

        public virtual IList<Consultation> GetPaidPendingConsultations()
        {
            return _consultationRepository.Table
                .Where(x => x.IsPaidByCustomer && x.ConsultationStatus == (int)ConsultationStatus.Pending)
                .ToList();
        }

        /// <summary>
        /// Matches consultations where the customer is the main customer, or is a participant in a
        /// consultation that has an appointment.
        /// </summary>
        public virtual IList<Consultation> GetConsultationsByCustomerId(int customerId, List<ConsultationStatus> consultationStatuses = null)
        {
            if (customerId == default(int))
                return new List<Consultation>();

            var query = _consultationRepository.Table
                .Include(x => x.ConsultationParticipants)
                .Include(x => x.OnlineNutritionist.ProfessionalTitle)
                .Where(c => (c.DoctorAppointment != null && c.ConsultationParticipants.Select(cp => cp.CustomerId).Contains(customerId)) || c.CustomerId == customerId);

            // A null list skips status filtering, while an empty list matches nothing.
            if (consultationStatuses != null)
                query = query.Where(x => consultationStatuses.Contains((ConsultationStatus)x.ConsultationStatus));

            // Newest appointments come first; ties on date are broken by the start hour of each
            // appointment's first interval.
            query = query.OrderByDescending(x => x.DoctorAppointment.AppointmentDate).ThenByDescending(x => x.DoctorAppointment.AppointmentIntervals.FirstOrDefault().StartHour);
            return query.ToList();
        }

        /// <summary>
        /// Distinct topics reached through the chosen consultation type, counting only
        /// consultations where the customer is the main customer and not a participant.
        /// </summary>
        public virtual IList<OnlineNutritionistTopic> GetSpecialitiesByCustomerConsultations(int customerId, List<ConsultationStatus> consultationStatuses = null)
        {
            if (customerId == default(int))
                return new List<OnlineNutritionistTopic>();

            var query = _consultationRepository.Table
                .Where(x => x.CustomerId == customerId);

            if (consultationStatuses != null)
                query = query.Where(x => consultationStatuses.Contains((ConsultationStatus)x.ConsultationStatus));

            var specialities = query
                .Select(x => x.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopic)
                .Distinct()
                .ToList();

            return specialities;
        }

        public virtual IList<Tuple<int, string>> GetSpecialistsByCustomerConsultations(int customerId, List<ConsultationStatus> consultationStatuses = null)
        {
            if (customerId == default(int))
                return new List<Tuple<int, string>>();

            var query = _consultationRepository.Table
                .Where(x => x.CustomerId == customerId);

            if (consultationStatuses != null)
                query = query.Where(x => consultationStatuses.Contains((ConsultationStatus)x.ConsultationStatus));

            // ToList runs the query first, so the tuples are built in memory; Tuple compares by
            // value, so Distinct removes repeated id and name pairs.
            var specialities = query
                .ToList()
                .Select(x => new Tuple<int, string>(x.OnlineNutritionistId, x.OnlineNutritionist.Customer.FullName))
                .Distinct()
                .ToList();

            return specialities;
        }

        /// <summary>
        /// Returns the distinct chosen consultation types of the customer's own consultations,
        /// after the optional status filter.
        /// </summary>
        public virtual IList<OnlineNutritionistTreatmentCourse> GetMedicalServicesByCustomerConsultations(int customerId, List<ConsultationStatus> consultationStatuses = null)
        {
            if (customerId == default(int))
                return new List<OnlineNutritionistTreatmentCourse>();

            var query = _consultationRepository.Table
                .Where(x => x.CustomerId == customerId);

            if (consultationStatuses != null)
                query = query.Where(x => consultationStatuses.Contains((ConsultationStatus)x.ConsultationStatus));

            var specialities = query
                .Select(x => x.ChosenDoctorConsultationType)
                .Distinct()
                .ToList();

            return specialities;
        }

        public virtual bool HasFutureAppointments(int customerId)
        {

            // Checks for a paid, pending consultation with an appointment, where the customer is
            // the main customer; the appointment date itself is not compared.
            return _consultationRepository.Table.Any(c =>
                c.CustomerId == customerId &&
                c.ConsultationStatus == (int)ConsultationStatus.Pending &&
                c.DoctorAppointment != null &&
                c.IsPaidByCustomer);
        }
        #endregion
    }
}
