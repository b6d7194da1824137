/*
 * Answers count and lookup questions about consultations for the partial DoctorService, with each
 * method building its own query over the shared consultation repository. Most filters run in the
 * database. The topic report is the exception: it loads rows, filters them by localized topic name
 * and doctor, and groups them per nutritionist and topic. It then sorts and pages the lines in
 * memory, with the same date handling as the activity reports. The finished-consultation lookups
 * count a customer either as the consultation's own customer or, where allowed, as one of its
 * participants.
 */
using Albelio.Core.Domain.Doctor;
using Albelio.Services.Common;
using Albelio.Services.Doctor;
using Albelio.Services.Events;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;
using Albelio.Services.Messages;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Data;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Data;
using Albelio.Services.Logging;
using Albelio.Services.Security;



namespace Albelio.Services.Doctors
{
    public partial class DoctorService : IDoctorService
    {
        public int GetConsultationCount(int customerId, DateTime date, int? specialtyId = null, List<ConsultationStatus> consultationStatuses = null)
        {
            // The appointment date must equal date exactly, including the time, so a value with a
            // different time of day counts nothing.
            var result = _consultationRepository.Table.Where(x => x.CustomerId == customerId && x.DoctorAppointment != null && x.DoctorAppointment.AppointmentDate == date);
            if (specialtyId != null)
            {
                // specialtyId is compared with the topic Id reached through the chosen
                // consultation type. A null status list below applies no status filter.
                result = result.Where(x => x.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopic.Id == specialtyId);
            }

            if (consultationStatuses != null)
            {
                result = result.Where(x => consultationStatuses.Contains((ConsultationStatus)x.ConsultationStatus));
            }

            return result.Count();
        }

        public IPagedList<OnlineNutritionistTopicsReportLine> GetConsultationsForTopicsReport(DateTime? startDate = null, DateTime? endDate = null,
            bool isPaid = true,
            IList<int> consultationStatuses = null, IList<string> topics = null, IList<string> doctors = null, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            var query = _consultationRepository.Table
                .Include(dt => dt.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopic).Include(c => c.Customer).Where(c => c.IsPaidByCustomer == isPaid);
            if (startDate != null)
            {
                var startDateUtc = _dateTimeHelper.ConvertToUtcTime(startDate.Value, DateTimeKind.Local);
                query = isPaid ? query.Where(x => x.DoctorAppointment.AppointmentDate >= startDate) : query.Where(x => x.CreatedOnUtc >= startDateUtc);
            }

            if (endDate != null)
            {
                // The end bound becomes midnight after the end day, used as an exclusive limit.
                // Paid consultations are bounded on the appointment date, unpaid ones on creation
                // time converted to UTC.
                endDate = endDate.Value.Date.AddDays(1);
                var endDateUtc = _dateTimeHelper.ConvertToUtcTime(endDate.Value, DateTimeKind.Local);
                query = isPaid ? query.Where(x => x.DoctorAppointment.AppointmentDate < endDate) : query.Where(x => x.CreatedOnUtc < endDateUtc);
            }

            if (consultationStatuses != null && consultationStatuses.Count > 0)
            {
                query = query.Where(x => consultationStatuses.Contains(x.ConsultationStatus));
            }

            var consultations = query.ToList();

            if (topics != null && topics.Count > 0)
            {
                consultations = consultations.Where(x => topics.Contains(x.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopic.GetLocalized(y => y.Name))).ToList();
            }

            if (doctors != null && doctors.Count > 0)
            {
                // Each doctor entry is tested for containing the nutritionist's email, so an entry
                // holding a longer string or several emails still matches. This differs from the
                // exact email match in GetSpecialistsConsultationsByTopicAndNutritionist.
                consultations = consultations.Where(x => doctors.Any(d => d.Contains(x.OnlineNutritionist.Customer.Email))).ToList();
            }

            // UniquePatients counts distinct primary CustomerId values only, so participants are
            // not counted. Lines are ordered by topic name, not nutritionist, and paging happens
            // after every line is built.
            return new PagedList<OnlineNutritionistTopicsReportLine>(consultations.GroupBy(s => new { s.OnlineNutritionist, topicName = s.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopic.GetLocalized(x => x.Name) })
                .Select(x =>
                    new OnlineNutritionistTopicsReportLine
                    {
                        OnlineNutritionistName = x.Key.OnlineNutritionist.FirstName + " " + x.Key.OnlineNutritionist.LastName,
                        OnlineNutritionistEmail = x.Key.OnlineNutritionist.Customer.Email,
                        OnlineNutritionistTopicName = x.Key.topicName,
                        AppointmentsTotalCost = x.Sum(c => c.FinalCost),
                        AppointmentsNo = x.Count(),
                        UniquePatients = x.Select(c => c.CustomerId).Distinct().Count()

                    }).OrderBy(s => s.OnlineNutritionistTopicName).ToList(), pageIndex, pageSize);

        }



        public IList<Consultation> GetConsultationsByTopicId(int topicId)
        {
            // Selects by the topic id on the mapping, with no filter on status, payment or
            // deletion.
            var query = _consultationRepository.Table.Where(x => x.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopicId == topicId);
            return query.ToList();
        }

        public List<int> GetFinishedConsultationsIds(int doctorId)
        {
            return _consultationRepository.Table.Where(x => x.ConsultationStatus == (int)ConsultationStatus.Finished && x.OnlineNutritionistId == doctorId)
                .Select(x => x.Id).ToList();
        }

        public  List<int> GetFinishedConsultationsIdsForCustomer(int customerId, int? daysSinceConsultation = null, int? doctorId = null, bool includeSecondaryDocCons = true)
        {


            // The && binds tighter than the ||, so participant consultations are included only
            // when includeSecondaryDocCons is true, while the customer's own consultations always
            // qualify.
            var query = _consultationRepository.Table.Where(x => x.ConsultationStatus == (int)Albelio.Core.Domain.Doctor.ConsultationStatus.Finished &&
            (x.CustomerId == customerId || includeSecondaryDocCons && x.ConsultationParticipants.Any(cp => cp.CustomerId == customerId)));

            if (doctorId.HasValue)
            {
                query = query.Where(x => x.OnlineNutritionistId == doctorId);
            }

            // A null or zero value leaves the age unlimited. Otherwise DiffDays counts day
            // boundaries from the appointment to now and must be below the limit. With 7, an
            // appointment six boundaries back passes and one seven back does not.
            if (daysSinceConsultation.HasValue && daysSinceConsultation.Value != 0)
            {
                query = query.Where(x => DbFunctions.DiffDays(x.DoctorAppointment.AppointmentDate, DateTime.Now) < daysSinceConsultation);
            }


            return query.Select(x => x.Id).ToList();
        }

        public int GetFinishedConsultationsCount(int customerId)
        {
            // Counts consultations that are not deleted, are paid and have an appointment, with
            // status Finished or Rescheduled, where the customer is the primary customer or a
            // participant. Participants always count here, and rescheduled consultations are
            // included, whereas GetFinishedConsultationsIdsForCustomer returns only Finished ones.
            return _consultationRepository.Table.Include(x => x.ConsultationParticipants).Where(c => c.ConsultationParticipants.Select(cp => cp.CustomerId).Contains(customerId) || c.CustomerId == customerId)
                .Count(x => !x.Deleted && x.IsPaidByCustomer &&
                            (x.ConsultationStatus == (int)ConsultationStatus.Finished ||
                             x.ConsultationStatus == (int)ConsultationStatus.Rescheduled) &&
                            x.DoctorAppointment != null);
        }
    }
}
