/*
 * Queries the consultation repository for paid or pending consultations booked for today, and
 * checks whether a nutritionist has one in progress. Each method builds a single Entity Framework
 * LINQ query over the repository table and runs it with ToList or Any, so the filtering happens in
 * the database. A customer matches a consultation either as its owner or through one of its
 * participant rows. The methods share no state beyond the injected repositories.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.Messages;

namespace Albelio.Services.Doctors
{
    public partial class DoctorService : IDoctorService
    {
        #region

        public List<Consultation> GetNextPendingConsultationsForToday(int customerId, bool onlyOnline = false)
        {
            // A zero id returns null rather than an empty list, so callers must check for null.
            if (customerId == 0)
            {
                return null;
            }
            // DateTime.Today is midnight of the local date, so this equality only matches
            // appointments whose AppointmentDate has no time part.
            var today = DateTime.Today;
            var query = _consultationRepository
                .Table
                .Where(x =>
                    (x.CustomerId == customerId ||
                    x.ConsultationParticipants.Any(y => y.CustomerId == customerId)) &&
                    x.ConsultationStatus == (int)ConsultationStatus.Pending &&
                    x.IsPaidByCustomer &&
                    x.DoctorAppointment != null &&
                    x.DoctorAppointment.AppointmentDate == today);
            if (onlyOnline)
            {
                // The face-to-face type is found by comparing Name with the enum member's string,
                // for example "FaceToFace". Its Id is then used to drop those consultations.
                var faceToFaceConsultationType = _onlineNutritionistSessionType.Table.FirstOrDefault(x => x.Name.Equals(ConsultationType.FaceToFace.ToString()));
                query = query.Where(x => x.ConsultationType != faceToFaceConsultationType.Id);
            }
            // Every row already has today's date, so the order comes from the start hour of the
            // appointment's first interval.
            return query
                .OrderBy(x => x.DoctorAppointment.AppointmentDate)
                .ThenBy(x => x.DoctorAppointment.AppointmentIntervals.FirstOrDefault().StartHour)
                .ToList();
        }

        public bool HasActiveConsultations(int nutritionistId)
        {
            // A nutritionist counts as active when they own or take part in any non-deleted
            // consultation whose status is InProgress.
            return _consultationRepository.Table.Any(x => (x.OnlineNutritionistId == nutritionistId ||
                x.ConsultationParticipants.Any(y => y.OnlineNutritionistId == nutritionistId))
                && x.Deleted == false &&
                x.ConsultationStatus == (int)ConsultationStatus.InProgress);
        }

        public List<Consultation> GetTodayPendingConsultations()
        {
            var today = DateTime.Now.Date;
            return _consultationRepository
                .Table
                .Include(x => x.DoctorAppointment)
                .Where(x =>
                    x.ConsultationStatus == (int)ConsultationStatus.Pending &&
                    x.IsPaidByCustomer &&
                    x.DoctorAppointment != null &&
                    x.DoctorAppointment.AppointmentDate == today)
                .OrderBy(x => x.DoctorAppointment.AppointmentIntervals.FirstOrDefault().StartHour)
                .ToList();
        }

        /// <summary>
        /// Today is matched by comparing year, month and day separately, so appointments that carry
        /// a time part still match. Unlike the other queries, this one does not filter on payment
        /// or deletion.
        /// </summary>
        public List<Consultation> GetTodayPendingConsultationsByOnlineNutritionistId(int nutritionistId)
        {
            return _consultationRepository
                .Table
                .Include(x => x.DoctorAppointment)
                .Where(x =>
                    x.OnlineNutritionistId == nutritionistId &&
                    x.DoctorAppointmentId != null &&
                    x.DoctorAppointment.AppointmentDate.Year == DateTime.Now.Year &&
                    x.DoctorAppointment.AppointmentDate.Month == DateTime.Now.Month &&
                    x.DoctorAppointment.AppointmentDate.Day == DateTime.Now.Day &&
                    x.ConsultationStatus == (int)ConsultationStatus.Pending)
                .ToList();
        }

        /// <summary>
        /// Besides payment, non-deletion, pending status and today's date, the appointment must
        /// have at least one interval. Any stops at the first match.
        /// </summary>
        public bool CustomerHasPendingConsultationToday(int customerId)
        {
            var today = DateTime.Today;
            return _consultationRepository
                .Table
                .Include(x => x.DoctorAppointment)
                .Include(x => x.ConsultationParticipants)
                .Where(x =>
                    (x.CustomerId == customerId ||
                    x.ConsultationParticipants.Any(cp => cp.CustomerId == customerId)) &&
                    x.IsPaidByCustomer &&
                    x.Deleted == false &&
                    x.ConsultationStatus == (int)ConsultationStatus.Pending &&
                    x.DoctorAppointment != null &&
                    x.DoctorAppointment.AppointmentIntervals.Any() &&
                    x.DoctorAppointment.AppointmentDate == today)
                .Any();
        }

        #endregion

    }
}
