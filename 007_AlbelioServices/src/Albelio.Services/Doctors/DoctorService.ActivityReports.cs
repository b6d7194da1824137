/*
 * Builds consultation report data for the partial DoctorService from the shared consultation
 * repository and date helper. The two report methods share one path. They filter in the database
 * by payment flag, date range and status, then load the rows and filter in memory by localized
 * topic name and other keys. They then group and sum the rows into report lines, sort them and
 * page them in memory. The two count-and-value methods stay in the database and return the
 * matching row count with the summed final cost.
 */
using Albelio.Core.Data;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Data;
using Albelio.Services.Doctor;
using Albelio.Services.Events;
using Albelio.Services.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using System.Data.Entity;
using Albelio.Core;
using Albelio.Services.Localization;

namespace Albelio.Services.Doctors
{
    public partial class DoctorService : IDoctorService
    {
        /// <summary>
        /// Returns one line per patient and localized topic, with that patient's consultation count
        /// and total final cost in the topic. Every line is built before paging, so pageIndex and
        /// pageSize only pick a slice of the full result.
        /// </summary>
        public IPagedList<PatientsConsultationsReportLine> GetPatientsConsultationsByTopic(DateTime? startDate = null, 
            DateTime? endDate = null, bool isPaid = true, IList<int> consultationStatuses = null, IList<string> topics = null, string patientName = null, string patientEmail = null, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            var query = _consultationRepository.Table.Include(dt => dt.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopic).Include(c=>c.Customer).Where(c => c.IsPaidByCustomer == isPaid);

            if (startDate != null)
            {
                var startDateUtc = _dateTimeHelper.ConvertToUtcTime(startDate.Value, DateTimeKind.Local);

                // Paid consultations are bounded on the appointment date with the caller's value
                // as given. Unpaid ones are bounded on creation time, using the bound converted
                // from local time to UTC.
                query = isPaid ? query.Where(x => x.DoctorAppointment.AppointmentDate >= startDate)
                : query.Where(x => x.CreatedOnUtc >= startDateUtc);
            }
            if (endDate != null)
            {
                // Truncating to the date and adding a day makes the end bound exclusive while
                // still covering the whole end day. An end value of 15:30 becomes midnight at the
                // start of the next day, so a consultation at 23:00 on the end day still matches.
                endDate = endDate.Value.Date.AddDays(1);
                var endDateUtc = _dateTimeHelper.ConvertToUtcTime(endDate.Value, DateTimeKind.Local);

                query = isPaid ? query.Where(x => x.DoctorAppointment.AppointmentDate < endDate)
                : query.Where(x => x.CreatedOnUtc < endDateUtc);
            }
            if (consultationStatuses != null && consultationStatuses.Count > 0)
            {
                query = query.Where(x => consultationStatuses.Contains(x.ConsultationStatus));
            }

            // Matches a case-insensitive substring of "First Last", so "ann sm" finds Ann Smith,
            // but a search written last name first does not match.
            if (!string.IsNullOrWhiteSpace(patientName))
                query = query.Where(x =>(x.Customer.FirstName+" "+x.Customer.LastName).ToLower().Contains(patientName.ToLower()));

            if (!string.IsNullOrWhiteSpace(patientEmail))
                query = query.Where(x => x.Customer.Email.Contains(patientEmail));

            // Runs the database-side filters. The topic filter and grouping below run in memory
            // because GetLocalized is an ordinary method call that the query cannot translate.
            var ret = query.ToList();

            // Topic entries must equal the text GetLocalized returns exactly.
            if (topics != null && topics.Count > 0) 
            {
                ret = ret.Where(x => topics.Contains(x.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopic.GetLocalized(y => y.Name))).ToList();
            }

            // Lines are grouped by customer together with the localized topic name. Each group's
            // FinalCost values are summed and its consultations counted, and the lines are ordered
            // by full name before paging.
            return new PagedList<PatientsConsultationsReportLine>(ret.GroupBy(s => new { s.Customer, topicName = s.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopic.GetLocalized(x=>x.Name) }).Select(x =>
            {
                var line = new PatientsConsultationsReportLine()
                {
                    FullName = x.Key.Customer.FirstName + " " + x.Key.Customer.LastName,
                    Email = x.Key.Customer.Email,
                    OnlineNutritionistTopic = x.Key.topicName,
                    AppointmentsFinalCost = x.Sum(a => a.FinalCost),
                    AppointmentsNo = x.Count(),
                };
                return line;
            }).OrderBy(s => s.FullName).ToList(), pageIndex, pageSize);
        }

        /// <summary>
        /// Returns one line per nutritionist and localized topic. Each group's consultations are
        /// split into finished, future and cancelled counts and costs next to overall totals, and
        /// all lines are built before paging.
        /// </summary>
        public IPagedList<SpecialistsConsultationsReportLine> GetSpecialistsConsultationsByTopicAndNutritionist(DateTime? startDate = null,
            DateTime? endDate = null, bool isPaid = true, IList<int> consultationStatuses = null, IList<string> topics = null, IList<string> nutritionists = null, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            var query = _consultationRepository.Table.Include(dt => dt.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopic).Include(c => c.Customer).Where(c => c.IsPaidByCustomer == isPaid);

            // In both branches the end bound becomes midnight after the end day. Only the unpaid
            // branch converts the bounds to UTC, because it compares them with creation time.
            if (isPaid)
            {
                if (startDate != null)
                    query = query.Where(x => x.DoctorAppointment.AppointmentDate >= startDate);
                if (endDate != null)
                {
                    endDate = endDate.Value.Date.AddDays(1);
                    query = query.Where(x => x.DoctorAppointment.AppointmentDate < endDate);
                }
            }
            else
            {
                if (startDate.HasValue)
                {
                    var startDateUtc = _dateTimeHelper.ConvertToUtcTime(startDate.Value, DateTimeKind.Local);
                    query = query.Where(x => x.CreatedOnUtc >= startDateUtc);
                }
                if (endDate != null)
                {
                    endDate = endDate.Value.Date.AddDays(1);
                    var endDateUtc = _dateTimeHelper.ConvertToUtcTime(endDate.Value, DateTimeKind.Local);
                    query = query.Where(x => x.CreatedOnUtc < endDateUtc);
                }

            }

            if (consultationStatuses != null && consultationStatuses.Count > 0)
            {
                query = query.Where(x => consultationStatuses.Contains(x.ConsultationStatus));
            }

            var ret = query.ToList();
           
            if (nutritionists != null && nutritionists.Count > 0)
            {
                // Nutritionists are matched in memory by the exact email of the nutritionist's
                // customer account.
                ret = ret.Where(x => nutritionists.Contains(x.OnlineNutritionist.Customer.Email)).ToList();
            }

            if(topics != null && topics.Count > 0)
            {
                ret = ret.Where(x => topics.Contains(x.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopic.GetLocalized(y => y.Name))).ToList();
            }

            // Finished covers Accepted, Completed and MarkedAsNoShow, and future covers
            // WaitingForResponse. Cancelled covers whatever GetCancelledConsultationStatuses
            // returns.
            var cancelConsStatuses = GetCancelledConsultationStatuses();
            var finishedConsStatuses = new List<int>()
            {
                (int) ConsultationStatus.Accepted,
                (int) ConsultationStatus.Completed,
                (int) ConsultationStatus.MarkedAsNoShow,
            };

            // Each bucket also requires IsPaidByCustomer, so with isPaid false every bucket is
            // zero and only the totals carry values. Totals take the whole group. For example, a
            // Completed consultation at 50, a WaitingForResponse one at 30 and one at 20 in an
            // unlisted status give finished 1/50, future 1/30 and total 3/100.
            return new PagedList<SpecialistsConsultationsReportLine>(ret.GroupBy(s => new { s.OnlineNutritionist, topicName = s.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopic.GetLocalized(x=>x.Name) }).Select(x =>
            {
                var line = new SpecialistsConsultationsReportLine()
                {
                    SpecialistName = x.Key.OnlineNutritionist.FirstName + " " + x.Key.OnlineNutritionist.LastName,
                    SpecialistEmail = x.Key.OnlineNutritionist.Customer.Email,
                    SpecialistTopicName = x.Key.topicName,

                    FinishedAppointmentsFinalCost = x.Sum(c => finishedConsStatuses.Contains(c.ConsultationStatus) && c.IsPaidByCustomer ? c.FinalCost : 0),
                    FinishedAppointmentsNo = x.Where(c => finishedConsStatuses.Contains(c.ConsultationStatus) && c.IsPaidByCustomer).Count(),

                    FutureAppointmentsFinalCost = x.Sum(c => c.ConsultationStatus == (int)ConsultationStatus.WaitingForResponse && c.IsPaidByCustomer ? c.FinalCost : 0),
                    FutureAppointmentsNo = x.Where(c => c.ConsultationStatus == (int)ConsultationStatus.WaitingForResponse && c.IsPaidByCustomer).Count(),

                    CancelledAppointmentsFinalCost = x.Sum(c => cancelConsStatuses.Contains(c.ConsultationStatus) && c.IsPaidByCustomer ? c.FinalCost : 0),
                    CancelledAppointmentsNo = x.Where(c => cancelConsStatuses.Contains(c.ConsultationStatus) && c.IsPaidByCustomer).Count(),


                    TotalFinalCost = x.Sum(c =>c.FinalCost),
                    TotalAppointmentsNo = x.Count()
                };
                return line;
            }).OrderBy(s => s.SpecialistName).ToList(), pageIndex, pageSize);
        }

        /// <summary>
        /// Counts paid, non-deleted consultations that have an appointment, and sums their final
        /// cost. A null status list means no status filter, while an empty list matches nothing.
        /// The end bound is exclusive and is not rounded up to a whole day.
        /// </summary>
        public Tuple<int, decimal> GetConsultationCountAndValueForStatusAndPeriod(DateTime? startDate = null, DateTime? endDate = null, List<ConsultationStatus> consultationStatuses = null)
        {
            var query = _consultationRepository.Table.Where(x => x.DoctorAppointment != null && !x.Deleted && x.IsPaidByCustomer);

            if (consultationStatuses != null)
            {
                query = query.Where(x => consultationStatuses.Contains((ConsultationStatus)x.ConsultationStatus));
            }

            if (startDate != null)
            {
                query = query.Where(x => x.DoctorAppointment.AppointmentDate >= startDate);
            }
            if (endDate != null)
            {
                query = query.Where(x => x.DoctorAppointment.AppointmentDate < endDate);
            }
            var consCount = query.Count();
            // Sum only runs when rows exist, because summing a non-nullable decimal over no rows
            // through the query provider fails on the null result.
            var val = consCount > 0 ? query.Sum(x => x.FinalCost) : 0;
            return new Tuple<int, decimal>(consCount, val);
        }

        /// <summary>
        /// Works like GetConsultationCountAndValueForStatusAndPeriod but bounds the consultation's
        /// StartDate instead of the appointment date. The period comes entirely from the caller.
        /// </summary>
        public Tuple<int, decimal> GetTodayConsultationCountAndValueForStatus(DateTime? startDate = null, DateTime? endDate = null, List<ConsultationStatus> consultationStatuses = null)
        {
            var query = _consultationRepository.Table.Where(x => x.DoctorAppointment != null && !x.Deleted && x.IsPaidByCustomer);

            if (consultationStatuses != null)
            {
                query = query.Where(x => consultationStatuses.Contains((ConsultationStatus)x.ConsultationStatus));
            }

            if (startDate != null)
            {
                query = query.Where(x => x.StartDate >= startDate);
            }
            if (endDate != null)
            {
                query = query.Where(x => x.StartDate < endDate);
            }

            var consCount = query.Count();
            var val = consCount > 0 ? query.Sum(x => x.FinalCost) : 0;
            return new Tuple<int, decimal>(consCount, val);
        }
    }
}
