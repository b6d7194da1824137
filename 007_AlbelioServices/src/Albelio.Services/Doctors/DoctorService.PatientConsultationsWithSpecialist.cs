/*
 * Reads consultations for one customer from the consultation repository. It covers future paid
 * visits, a paged history that includes customers they legally represent, and the consultations
 * they share with one doctor, filtered by specialty, status and age. It also finds the single
 * upcoming, active or last finished consultation. Each method builds an Entity Framework query on
 * the repository's Table, narrows it with Where clauses and runs it through ToList, FirstOrDefault
 * or PagedList. Most methods skip the query and return an empty list or null when an id is 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.Events;

namespace Albelio.Services.Doctors
{

    public partial class DoctorService : IDoctorService

    {

        /// <summary>
        /// Only consultations the customer owns are matched, not ones they merely take part in.
        /// Each must be New, paid by the customer and have an appointment.
        /// </summary>
        public IList<Consultation> GetFutureConsultations(int customerId)
        {
            return _consultationRepository.Table.Where(c => c.CustomerId == customerId
                                                        && c.ConsultationStatus == (int)ConsultationStatus.New
                                                        && c.DoctorAppointment != null
                                                        && c.IsPaidByCustomer).ToList();
        }

        public virtual IPagedList<Consultation> GetConsultationsByCustomerIdPaged(int customerId, List<ConsultationStatus> consultationStatuses = null,
            int pageIndex = 0, int pageSize = int.MaxValue)
        {
            // Consultations of a represented customer count only if created inside the
            // representation window, from StartingFromDateUtc up to UntilDateUtc, or with no upper
            // bound when UntilDateUtc is null.
            var representedCustomers = _customerService.GetCurrentRepresentedCustomersByLegalSupervisorIdAsQuery(customerId);
            // Because && binds tighter than ||, a participant match needs an appointment but an
            // owner match does not.
            var query = _consultationRepository.Table.Include(x => x.ConsultationParticipants).Include(x=>x.OnlineNutritionist.ProfessionalTitle)
                        .Where(c => (c.DoctorAppointment != null && c.ConsultationParticipants.Select(cp=>cp.CustomerId).Contains(customerId)
                                                                    || c.CustomerId == customerId) 
                                      || representedCustomers.Any(y => y.RepresentedCustomerId == c.CustomerId && y.StartingFromDateUtc <= c.CreatedOnUtc
                                            && (!y.UntilDateUtc.HasValue || c.CreatedOnUtc <= y.UntilDateUtc.Value)));


            // A null status list means no status filter, while an empty list matches nothing.
            if (consultationStatuses != null)
            {
                query = query.Where(x =>  consultationStatuses.Contains((ConsultationStatus)x.ConsultationStatus));
            }
            //orders by appointment date and by hour
            query = query.OrderByDescending(x => x.DoctorAppointment.AppointmentDate)
                .ThenByDescending(x => x.DoctorAppointment.AppointmentIntervals.FirstOrDefault().StartHour);
            // pageSize defaults to int.MaxValue, so a call without paging gets every match on one
            // page.
            return new PagedList<Consultation>(query, pageIndex, pageSize);
        }


        /// <summary>
        /// Returns the distinct topic ids behind the consultation types chosen in consultations of
        /// this doctor where the customer is owner or participant.
        /// </summary>
        public virtual List<int> GetAllConsultationsSpecialtiesByDoctorIdAndCustomerId(int customerId, int doctorId)
        {
            if (customerId == 0 || doctorId == 0)
            {
                return new List<int>();
            }

            return _consultationRepository.Table.Include(x => x.ConsultationParticipants)
                .Where(c => (c.ConsultationParticipants.Select(cp => cp.CustomerId).Contains(customerId) || c.CustomerId == customerId) 
                             && c.OnlineNutritionistId == doctorId)
                .Select(x => x.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopicId).Distinct().ToList();
        }

        /// <summary>
        /// The filters stack: owner or participant with this doctor, then optional specialties,
        /// then either the Ongoing-only rule or the status-and-age rule, newest appointment first.
        /// </summary>
        public virtual IList<Consultation> GetAllConsultationsByDoctorIdAndCustomerId(int customerId, int doctorId,
            List<ConsultationStatus> consultationStatuses = null, int daysSinceConsultation = 0,
            List<int?> specialtiesIds = null
            )
        {
            if (customerId == 0)
            {
                return new List<Consultation>();
            }

            var consultations = _consultationRepository.Table.Include(x => x.ConsultationParticipants)
                .Where(c => (c.ConsultationParticipants.Select(cp => cp.CustomerId).Contains(customerId) || c.CustomerId == customerId)
                            && c.OnlineNutritionistId == doctorId);
            // A null or empty specialty list leaves every specialty in.
            if (specialtiesIds != null && specialtiesIds.Any())
            {
                consultations = consultations.Where(c => specialtiesIds.Contains(c.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopicId));
            }

            // With daysSinceConsultation 0, only Ongoing consultations are returned, and other
            // listed statuses are ignored; for example, {Done, Ongoing} with 0 days yields only
            // Ongoing ones.
            if (daysSinceConsultation == 0 && (consultationStatuses == null || consultationStatuses.Contains(ConsultationStatus.Ongoing)))
            {
                consultations = consultations.Where(c => (int)ConsultationStatus.Ongoing == c.ConsultationStatus);
            }
            else if (daysSinceConsultation > 0)
            {
                if (consultationStatuses != null)
                {
                    consultations = consultations.Where(x => consultationStatuses.Contains((ConsultationStatus)x.ConsultationStatus));
                }
                var today = DateTime.Now;
                // DiffDays counts whole days from the appointment date to now. With 7, an
                // appointment 6 days ago passes and one 7 days ago does not. Future appointments
                // give negative values and also pass.
                consultations = consultations.Where(c => DbFunctions.DiffDays(c.DoctorAppointment.AppointmentDate, today) < daysSinceConsultation);
            }
            else
            {
                // Reached when days is 0 and the status list lacks Ongoing, or when days is
                // negative.
                return new List<Consultation>();
            }
            consultations = consultations.OrderByDescending(c => c.DoctorAppointment.AppointmentDate)
                                            .ThenByDescending(c => c.DoctorAppointment.AppointmentIntervals.FirstOrDefault().StartHour);
            return consultations.ToList();
        }
        public virtual Consultation GetUpcomingConsultationByCustomerId(int customerId, bool onlyOnline = false)
        {
            if (customerId == 0)
            {
                return null;
            }

            // The date matches the appointment day, while the full timestamp gives the time of day
            // for the minute difference.
            var currentDateComplete = DateTime.Now;
            var currentDate = DateTime.Now.Date;

            // DiffMinutes gives now minus start. With a 10:00 start, 10:20 gives 20 and matches,
            // 10:45 gives 45 and fails, and 9:00 gives -60 and matches. Later slots today
            // therefore qualify, as do ones started up to 30 minutes ago.
            var consQuery = _consultationRepository.Table.Where(x => x.CustomerId == customerId && x.ConsultationStatus == (int)ConsultationStatus.New
                          && x.DoctorAppointmentId != null && x.DoctorAppointment.AppointmentDate == currentDate && DbFunctions.DiffMinutes(x.DoctorAppointment.AppointmentIntervals.FirstOrDefault().StartHour, currentDateComplete.TimeOfDay) <= 30);

            if (onlyOnline)
            {
                // The face-to-face session type is found by matching its Name to the enum member's
                // string.
                var faceToFaceConsultationType =
                    _onlineNutritionistSessionType.Table.FirstOrDefault(x => x.Name.Equals(ConsultationType.FaceToFace.ToString()));
                consQuery = consQuery.Where(x => x.ConsultationType != faceToFaceConsultationType.Id);
            }

            // Ordering by Id picks the same consultation each time when several match.
            return consQuery.OrderBy(c => c.Id).FirstOrDefault();
        }

        public virtual Consultation GetPrincipalCustomerLastConsultationWithDoctor(int customerId, int doctorId,
            int daysInterval, DateTime selectedDate)
        {
            if (customerId == 0 || doctorId == 0)
            {
                return null;
            }

            // With daysInterval 30, appointments dated on or after 30 days before selectedDate
            // qualify. Later appointments are not cut off here.
            var maxIntervalForDisplayingConsDaysAgo = selectedDate.AddDays(-daysInterval);
            // Only consultations owned by the customer are searched, with service type
            // Consultation and status Done. The latest appointment date wins.
            var lastCons = _consultationRepository.Table
                .Where(x => x.CustomerId == customerId && x.OnlineNutritionistId == doctorId &&
                            x.ChosenDoctorConsultationType.MedicalServiceTypeId == (int)MedicalServiceTypeEnum.Consultation &&
                            x.ConsultationStatus == (int)ConsultationStatus.Done &&
                            x.DoctorAppointment.AppointmentDate >= maxIntervalForDisplayingConsDaysAgo)
                .OrderByDescending(c => c.DoctorAppointment.AppointmentDate).FirstOrDefault();

            return lastCons;
        }

        public virtual Consultation GetActiveConsultationByCustomerId(int customerId, bool onlyOnline = false)
        {
            if (customerId == 0)
            {
                return null;
            }

            var consQuery = _consultationRepository.Table.Where(x => x.CustomerId == customerId && x.ConsultationStatus == (int)ConsultationStatus.Ongoing);

            if (onlyOnline)
            {
                var faceToFaceConsultationType =
                    _onlineNutritionistSessionType.Table.FirstOrDefault(x => x.Name.Equals(ConsultationType.FaceToFace.ToString()));
                consQuery = consQuery.Where(x => x.ConsultationType != faceToFaceConsultationType.Id);
            }

            // No ordering is applied, so if several Ongoing consultations match, which one comes
            // back is not fixed here.
            return consQuery.FirstOrDefault();
        }
    }
}
