/*
 * Fetches single consultations by id, by an appointment's external id or by appointment id, and
 * builds a customer's consultation history. Both history methods start from consultations the
 * customer owns or takes part in. They union in consultations of each customer returned as
 * represented by them, counted from the representation's start date. They then drop deleted,
 * unpaid or appointment-less ones and sort by newest appointment first. The unpaged method
 * excludes all cancellations and can cap the count, while the paged one keeps customer
 * cancellations whose slot has already ended and adds optional topic, specialist, service and
 * represented-customer filters.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Transactions;
using Albelio.Core;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Customers;
using System.Data.Entity.Infrastructure;
using Albelio.Core.Data;
using Newtonsoft.Json;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Companies;
using Albelio.Services.Common;
using Albelio.Services.Customers;
using Albelio.Services.Helpers;
using static System.Net.WebRequestMethods;

namespace Albelio.Services.Doctors
{
    public partial class DoctorService : IDoctorService
    {
        public virtual Consultation GetConsultationById(int consultationId)
        {
            // An id of 0 counts as absent and returns null without touching the database.
            if (consultationId == 0)
                return null;

            // The Include calls eager-load the nutritionist's company and professional title and
            // the appointment intervals, so callers can read them without further loads.
            return _consultationRepository.Table.Include(x => x.OnlineNutritionist.Company).Include(x => x.DoctorAppointment.AppointmentIntervals)
                .Include(x => x.OnlineNutritionist.ProfessionalTitle)
                .FirstOrDefault(x => x.Id == consultationId);
        }

        public virtual Consultation GetConsultationByExternalId(int externalId)
        {
            if (externalId == 0)
                return null;

            // This is a two-step lookup: the appointment is matched by ExternalId, then the
            // consultation by that appointment's Id. If several appointments share the ExternalId,
            // only the first match is used.
            var doctorAppointment = _doctorAppointmentRepository.Table.FirstOrDefault(x => x.ExternalId == externalId);
            if (doctorAppointment == null)
                return null;

            return _consultationRepository.Table.Include(x => x.OnlineNutritionist.Company).Include(x=> x.DoctorAppointment.AppointmentIntervals)
                .Include(x => x.OnlineNutritionist.ProfessionalTitle)
                .FirstOrDefault(x => x.DoctorAppointmentId == doctorAppointment.Id);
        }

        public virtual Consultation GetConsultationByDoctorAppointmentId(int doctorAppointmentId)
        {
            if (doctorAppointmentId == 0)
                return null;

            // Unlike the two lookups above, this one loads no related entities.
            return _consultationRepository.Table.FirstOrDefault(x=> x.DoctorAppointmentId == doctorAppointmentId);
        }

        public virtual IList<Consultation> GetConsultationsHistoryForCustomerId(int customerId, DateTime? startDate = null, DateTime? endDate = null, int noOfConsultations = 0)
        {
            // An id of 0 yields an empty list rather than null.
            if (customerId == 0)
                return new List<Consultation>();

            // Each returned record supplies a RepresentedCustomerId and a StartingFromDateUtc used
            // below to widen the query.
            var representedCustomers = _customerService.GetCurrentRepresentedCustomersByLegalSupervisorIdAsQuery(customerId);

            var query = _consultationRepository.Table.Include(x=> x.ConsultationParticipants).Where(c => c.ConsultationParticipants.Select(cp => cp.CustomerId).Contains(customerId) || c.CustomerId == customerId);
            foreach (var representedCustomer in representedCustomers)
            {
                // The UTC start of the representation is converted to user time before it is
                // compared with StartDate. Consultations before it are left out for that
                // represented customer.
                var startingDate = _dateTimeHelper.ConvertToUserTime(representedCustomer.StartingFromDateUtc, DateTimeKind.Utc);
                // Union removes duplicates, so a consultation involving both the supervisor and a
                // represented customer appears only once.
                query = query.Union(_consultationRepository.Table.Include(x=> x.ConsultationParticipants).Where(x=> (x.CustomerId == representedCustomer.RepresentedCustomerId || x.ConsultationParticipants.Select(c=> c.CustomerId).Contains(representedCustomer.RepresentedCustomerId)) && startingDate <= x.StartDate  ));
            }
            // These filters come after the unions so they apply to every branch.
            query = query.Where(x => !x.Deleted 
                                     && x.IsPaidByCustomer 
                                     && x.ConsultationStatus != ConsultationAppointmentStatus.CanceledByCustomer 
                                     && x.ConsultationStatus != ConsultationAppointmentStatus.CanceledByOnlineNutritionist
                                     && x.DoctorAppointment != null);

            // The range is applied only when both bounds are given, so a single bound is ignored.
            // Both ends are inclusive.
            if (startDate != null && endDate != null)
                query = query.Where(x=> x.DoctorAppointment.AppointmentDate >= startDate && x.DoctorAppointment.AppointmentDate <= endDate);
            
                // Sorting happens before Take, so the cap keeps the most recent appointments. Ties
                // on date are broken by the first interval's StartHour.
                query = query.OrderByDescending(x=> x.DoctorAppointment.AppointmentDate).ThenByDescending(x=> x.DoctorAppointment
                    .AppointmentIntervals.FirstOrDefault().StartHour);
            

            // A value of 0 or less means no cap.
            if (noOfConsultations > 0)
                query = query.Take(noOfConsultations);

            return query.ToList();
        }


        public IPagedList<Consultation> GetConsultationsHistoryForCustomerIdPaged(int customerId, 
            DateTime? startDate = null, 
            DateTime? endDate = null,
            int topicId = 0, 
            int specialistId = 0,
            int medicalServiceId = 0,
            int representedCustomerId = 0,
            int pageIndex = 0,
            int pageSize = int.MaxValue)
        {
            // `today` is the server's local date and is compared with AppointmentDate. `now` is
            // the current time of day converted to user time.
            var today = DateTime.Today;
            TimeSpan now = _dateTimeHelper.ConvertToUserTime(DateTime.Now, DateTimeKind.Local).TimeOfDay;
  
            var representedCustomers = _customerService.
                GetCurrentRepresentedCustomersByLegalSupervisorIdAsQuery(customerId);

            var query = _consultationRepository.Table.Include(x => x.ConsultationParticipants).
                Where(c => c.ConsultationParticipants.Select(cp => cp.CustomerId).
                    Contains(customerId) || c.CustomerId == customerId);
            
            foreach (var representedCustomer in representedCustomers)
            {
                var startingDate =
                    _dateTimeHelper.ConvertToUserTime(representedCustomer.StartingFromDateUtc, DateTimeKind.Utc);
                query = query.Union(_consultationRepository.Table.Include(x => x.ConsultationParticipants).Where(x =>
                    (x.CustomerId == representedCustomer.RepresentedCustomerId ||
                     x.ConsultationParticipants.Select(c => c.CustomerId).Contains(
                         representedCustomer.RepresentedCustomerId)) && startingDate <= x.StartDate));
            }
            
            // Nutritionist cancellations are always excluded. A customer cancellation is kept only
            // once the slot has passed: either the date is before today, or it is today and the
            // first interval's StartHour plus the chosen type's Duration in minutes is earlier
            // than now. For example, with a 10:00 start and a 30-minute duration, the cancellation
            // shows at 10:45 (10:30 < 10:45) but not at 10:15.
            query = query.Where(x => !x.Deleted && x.IsPaidByCustomer
                                                && x.DoctorAppointment != null
                                                && ((x.ConsultationStatus != ConsultationAppointmentStatus.
                                                    CanceledByCustomer
                                                     && x.ConsultationStatus != ConsultationAppointmentStatus.
                                                         CanceledByOnlineNutritionist)
                                                    || (x.ConsultationStatus ==
                                                        ConsultationAppointmentStatus.CanceledByCustomer &&
                                                        (x.DoctorAppointment.AppointmentDate < today ||
                                                         (x.DoctorAppointment.AppointmentDate == today &&
                                                          DbFunctions.AddMinutes(
                                                              x.DoctorAppointment.AppointmentIntervals
                                                                  .FirstOrDefault().StartHour,
                                                              x.ChosenDoctorConsultationType.Duration) < now)))));


            if (startDate != null && endDate != null)
                query = query.Where(x=> x.DoctorAppointment.AppointmentDate >= startDate && x.DoctorAppointment.AppointmentDate <= endDate);
            
            // Each of these optional filters applies only when its id is non-zero, and they
            // combine with AND.
            if(topicId != 0)
                query = query.Where(x=> x.ChosenDoctorConsultationType.OnlineNutritionistTopicMapping.OnlineNutritionistTopic.Id == topicId);
            
            if(specialistId != 0)
                query = query.Where(x=> x.OnlineNutritionistId == specialistId);
            
            if(medicalServiceId != 0)
                query = query.Where(x=> x.ChosenDoctorConsultationType.Id == medicalServiceId);
            
            // This filter matches the consultation's owner CustomerId only, not its participants.
            if(representedCustomerId != 0)
                query = query.Where(x=> x.CustomerId == representedCustomerId);
            
            // The ordering is the same as in the unpaged method, so pages follow newest-first
            // order.
            query = query.OrderByDescending(x => x.DoctorAppointment.AppointmentDate).ThenByDescending(x => x.DoctorAppointment
                .AppointmentIntervals.FirstOrDefault().StartHour);



            // The ordered query is handed to PagedList with the page index and size. The default
            // pageSize of int.MaxValue puts everything on one page.
            return new PagedList<Consultation>(query, pageIndex, pageSize);
        }
    }
}
