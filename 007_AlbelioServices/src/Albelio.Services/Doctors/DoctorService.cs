/*
 * Manages specialist appointments, their bookable time intervals and the participant names of
 * consultations, reading and writing through the injected repositories. Bookings are checked
 * against a customer's existing confirmed, paid appointments. Appointments are released through
 * the configured availabilities provider before they are deleted. A cleanup routine removes old
 * appointments that never got a consultation. The earliest bookable start time and each listed
 * specialist's first free slot are worked out from local time, settings and treatment course
 * durations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Doctors;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.Configuration;
using Albelio.Services.Customers;
using Albelio.Services.DoctorAvailabilities;
using Albelio.Services.Events;
using Albelio.Services.Helpers;
using Albelio.Services.OnlineNutritionists;

namespace Albelio.Services.Doctors
{
    public partial class DoctorService : IDoctorService
    {
        #region Fields

        /// <summary>
        /// Supplies the active treatment courses whose shortest duration sets the slot length
        /// needed when searching a specialist's first availability.
        /// </summary>
        private readonly IRepository<OnlineNutritionistTreatmentCourse> _onlineNutritionistTreatmentCourseRepository;
        private readonly IRepository<DoctorAppointment> _doctorAppointmentRepository;
        private readonly IRepository<Consultation> _consultationRepository;
        private readonly IRepository<ConsultationParticipant> _consultationParticipantRepository;
        private readonly IRepository<Customer> _customerRepository;
        private readonly IRepository<ConsultationRecommendation> _consultationRecommendationRepository;
        private readonly IRepository<ConsultationNote> _consultationNoteRepository;
        private readonly IRepository<ConsultationUploadedFile> _consultationUploadedFileRepository;
        private readonly IRepository<GenericAttribute> _gaRepository;
        private readonly IEventPublisher _eventPublisher;
        private readonly IRepository<CustomerReview> _customerReviewRepository;
        /// <summary>
        /// Stores the bookable intervals per specialist and date; the single-entity insert, update
        /// and delete methods publish entity events, while the bulk deletes further down do not.
        /// </summary>
        private readonly IRepository<DoctorScheduledAppointmentInterval> _doctorScheduledAppointmentIntervalRepository;
        private readonly IRepository<FollowUpReminder> _followUpReminderRepository;
        private readonly IRepository<ConsultationCancelReason> _consultationCancelReasonRepository;
        private readonly IRepository<SharedPatient> _sharedPatientRepository;
        private readonly IRepository<ChatConnection> _chatConnectionRepository;
        private readonly IRepository<OnlineNutritionistSessionType> _onlineNutritionistSessionType;
        private readonly ISettingService _settingService;
        /// <summary>
        /// Supplies the number of hours after now in which no appointment may start.
        /// </summary>
        private readonly OnlinePractitionerSettings _onlinePractitionerSettings;
        private readonly IDateTimeHelper _dateTimeHelper;
        /// <summary>
        /// Names the availabilities system used to pick the provider that releases an appointment's
        /// intervals on delete.
        /// </summary>
        private readonly StoreInformationSettings _storeInformationSettings;
        /// <summary>
        /// Read only to detect impersonation, which is treated as admin access when
        /// specialist-board courses are filtered.
        /// </summary>
        private readonly IWorkContext _workContext;
        private readonly IOnlineNutritionistService _onlineNutritionistService;
        private readonly ICustomerService _customerService;
        private readonly IRepository<LanguageNomenclator> _languageNomenclatorRepository;

        #endregion

        #region Ctor

        /// <summary>
        /// Only stores the injected dependencies; no queries run until a method is called.
        /// </summary>
        public DoctorService(IRepository<OnlineNutritionistTreatmentCourse> onlineNutritionistTreatmentCourseRepository, 
            IRepository<DoctorAppointment> doctorAppointmentRepository,
            IRepository<Consultation> consultationRepository,
            IRepository<ConsultationRecommendation> consultationRecommendationRepository,
            IRepository<ConsultationNote> consultationNoteRepository, 
            IRepository<ConsultationUploadedFile> consultationUploadedFileRepository,
            IRepository<Customer> customerRepository, 
            IRepository<ConsultationParticipant> consultationParticipantRepository,
            IEventPublisher eventPublisher, IRepository<CustomerReview> customerReviewRepository, IRepository<GenericAttribute> gaRepository,
            IRepository<DoctorScheduledAppointmentInterval> doctorScheduledAppointmentIntervalRepository,
            IRepository<FollowUpReminder> followUpReminderRepository,
            IRepository<ConsultationCancelReason> consultationCancelReasonRepository,
            IRepository<SharedPatient> sharedPatientRepository,
            IRepository<ChatConnection> chatConnectionRepository,
            IRepository<OnlineNutritionistSessionType> onlineNutritionistSessionType,
            ISettingService settingService,
            OnlinePractitionerSettings onlinePractitionerSettings,
            IDateTimeHelper dateTimeHelper,
            StoreInformationSettings storeInformationSettings,
            IWorkContext workContext,
            IOnlineNutritionistService onlineNutritionistService,
            ICustomerService customerService,
            IRepository<LanguageNomenclator> languageNomenclatorRepository
            )
        {
            _onlineNutritionistTreatmentCourseRepository = onlineNutritionistTreatmentCourseRepository;
            _doctorAppointmentRepository = doctorAppointmentRepository;
            _consultationRepository = consultationRepository;
            _consultationParticipantRepository = consultationParticipantRepository;
            _customerRepository = customerRepository;
            _consultationRecommendationRepository = consultationRecommendationRepository;
            _consultationNoteRepository = consultationNoteRepository;
            _consultationUploadedFileRepository = consultationUploadedFileRepository;
            _eventPublisher = eventPublisher;
            _customerReviewRepository = customerReviewRepository;
            _customerRepository = customerRepository;
            _gaRepository = gaRepository;
            _doctorScheduledAppointmentIntervalRepository = doctorScheduledAppointmentIntervalRepository;
            _followUpReminderRepository = followUpReminderRepository;
            _consultationCancelReasonRepository = consultationCancelReasonRepository;
            _sharedPatientRepository = sharedPatientRepository;
            _chatConnectionRepository = chatConnectionRepository;
            _onlineNutritionistSessionType = onlineNutritionistSessionType;
            _settingService = settingService;
            _onlinePractitionerSettings = onlinePractitionerSettings;
            _dateTimeHelper = dateTimeHelper;
            _storeInformationSettings = storeInformationSettings;
            _workContext = workContext;
            _onlineNutritionistService = onlineNutritionistService;
            _customerService = customerService;
            _languageNomenclatorRepository = languageNomenclatorRepository;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Patients are the participants with no OnlineNutritionistId; the consultation's main
        /// customer is not added here. An id of 0 gives an empty list without a query, and the
        /// result is ordered by first name.
        /// </summary>
        public List<Customer> GetConsultationPatients(int? consultationId)
        {
            if (consultationId == 0)
                return new List<Customer>();

            return _consultationParticipantRepository.Table.Where(x => x.ConsultationId == consultationId && x.OnlineNutritionistId == null)
                .Select(x => x.Customer).OrderBy(x => x.FirstName).ToList();
        }

        /// <summary>
        /// Only group consultations produce names; any other consultation gives an empty string
        /// whatever the flags say.
        /// </summary>
        public string GetConsultationPatientsNames(Consultation consultation, bool includeMainCustomer = true, string separator = ", ")
        {
            if(consultation.IsGroupConsultation)
            {
                var patientsNames = consultation.ConsultationParticipants.Where(x => x.OnlineNutritionistId == null)
                    .Select(x => x.Customer.FullName).ToList();

                // The main customer is added after the participant list is built, so they are
                // sorted in with everyone else rather than placed first.
                if (includeMainCustomer)
                    patientsNames.Add(consultation.Customer.FullName);
                // Sorting uses the default string comparison, so the order matches the current
                // culture's ordering of full names.
                patientsNames.Sort();

                return string.Join(separator, patientsNames);
            }
            return string.Empty;
        }

        /// <summary>
        /// Specialists are the participants that have an OnlineNutritionistId, yet the name shown
        /// is still the participant's Customer.FullName. Only specialists-board consultations
        /// produce a result; others give an empty string.
        /// </summary>
        public string GetConsultationOtherSpecialistsNames(Consultation consultation, bool includeMainSpecialist = false, string separator = ", ")
        {
            if(consultation.IsSpecialistsBoard)
            {
                var specialistsNames = consultation.ConsultationParticipants.Where(x => x.OnlineNutritionistId != null)
                    .Select(x => x.Customer.FullName).ToList();

                // The main specialist comes from consultation.OnlineNutritionist and is left out
                // unless asked for, hence "other" specialists by default.
                if (includeMainSpecialist)
                    specialistsNames.Add(consultation.OnlineNutritionist.FullName);
                specialistsNames.Sort();

                return string.Join(separator, specialistsNames);
            }
            return string.Empty;
        }

        /// <summary>
        /// The time part of appointmentDate is dropped, so a match needs the stored AppointmentDate
        /// to hold the same calendar day at midnight. Inactive appointments are excluded.
        /// </summary>
        public IList<DoctorAppointment> GetAppointmentsForDoctorAndDate(DateTime appointmentDate, int nutritionistId)
        {
            return _doctorAppointmentRepository.Table.Where(q => q.NutritionistId == nutritionistId && q.AppointmentDate == appointmentDate.Date && q.Active == true).ToList();
        }

        public bool CustomerHasDoctorAppointmentForInterval(int customerId, DoctorScheduledAppointmentInterval appInterval, int consDuration)
        {
            //end hour of the interval (use duration instead of the interval length, because the interval may be longer than the duration of the consultation)
            TimeSpan consEndHour = appInterval.StartHour.Add(TimeSpan.FromMinutes(consDuration));

            //customer that schedules the appointment is allowed to schedule another appointment for same interval for his represented customers (parent represents its children, nanny represents its child)
            var representedCustomersIds = _customerService.GetSupervisedCustomersBySupervisorCustomerId(customerId).Select(x => x.Id);

            // Counts only paid consultations of the customer or the customers they supervise, on
            // the interval's date, whose appointment is active and confirmed. An existing interval
            // i clashes if any of the five overlap tests holds, e.g. a new 10:00 start with 30
            // minutes (end 10:30) clashes with an existing 10:15 to 10:45 interval through the
            // fourth test (10:00 < 10:15 and 10:30 > 10:15).
            return
                _consultationRepository.Table.Where(c =>
                (c.CustomerId == customerId || representedCustomersIds.Contains(c.CustomerId)) && c.IsPaidByCustomer &&
                c.DoctorAppointment.AppointmentDate == appInterval.ForDate).
                Any(c => c.DoctorAppointment.Active && c.DoctorAppointment.Confirmed &&
                c.DoctorAppointment.AppointmentIntervals.Any(i =>
                i.StartHour == appInterval.StartHour ||
                (appInterval.StartHour > i.StartHour && consEndHour < i.EndHour) ||
                (appInterval.StartHour < i.EndHour && consEndHour > i.EndHour) ||
                (appInterval.StartHour < i.StartHour && consEndHour > i.StartHour) ||
                consEndHour == i.EndHour));
        }

        /// <summary>
        /// Id 0 returns null without touching the repository; any other id is passed straight to
        /// GetById.
        /// </summary>
        public DoctorAppointment GetDoctorAppointmentById(int appointmentId)
        {
            if (appointmentId == 0)
                return null;

            return _doctorAppointmentRepository.GetById(appointmentId);
        }

        /// <summary>
        /// Unlike the interval insert, no entity event is published for appointments.
        /// </summary>
        public void InsertDoctorAppointment(DoctorAppointment doctorAppointment)
        {
            if (doctorAppointment == null)
                throw new ArgumentNullException("DoctorAppointment");

            _doctorAppointmentRepository.Insert(doctorAppointment);
        }

        /// <summary>
        /// Updates the doctor appointment
        /// </summary>
        /// <param name="doctorAppointment">Doctor Appointment</param>
        public void UpdateDoctorAppointment(DoctorAppointment doctorAppointment)
        {
            if (doctorAppointment == null)
                throw new ArgumentNullException("DoctorAppointment");

            _doctorAppointmentRepository.Update(doctorAppointment);
        }

        /// <summary>
        /// The appointment is changed in storage only when the availabilities provider reports that
        /// the intervals were released; otherwise nothing changes and no error is raised.
        /// </summary>
        public async Task DeleteDoctorAppointment(DoctorAppointment doctorAppointment)
        {
            if (doctorAppointment == null)
                throw new ArgumentNullException(nameof(doctorAppointment));

            var specialistAvailabilitiesSystem = _storeInformationSettings.SpecialistAvailabilitiesSystem;
            var availabilitiesProvider = AvailabilitiesProviderFactory.GetAvailabilitiesProvider(specialistAvailabilitiesSystem);

            // The empty string is passed through unchanged as the provider's second argument.
            var executionSucceeded = Executor.Execute(() => availabilitiesProvider.CancelConsultationFreeIntervals(doctorAppointment.Id, ""));

            if (executionSucceeded)
            {
                //remove scheduled intervals from the appointment
                if (doctorAppointment.AppointmentIntervals.Count > 0)
                {
                    // ToList copies the intervals first, because removing items from the
                    // collection being enumerated would throw an InvalidOperationException.
                    foreach (var item in doctorAppointment.AppointmentIntervals.ToList())
                    {
                        doctorAppointment.AppointmentIntervals.Remove(item);
                    }
                }

                // The Update saves the emptied interval collection before the appointment row
                // itself is deleted.
                _doctorAppointmentRepository.Update(doctorAppointment);
                _doctorAppointmentRepository.Delete(doctorAppointment);
            }
        }

        /// <summary>
        /// Removes active appointments that are still without a consultation and were created at
        /// least olderThanMinutes ago in the user's local time. For example, with 30 minutes and
        /// local time 12:00, appointments created at or before 11:30 are candidates.
        /// </summary>
        public async Task DeleteDoctorAppointmentWithoutConsultation(int olderThanMinutes)
        {
            #region Datele Doctor Appointments care nu au asociate consultatii de mai mult de 30 de minute

            DateTime localTime = _dateTimeHelper.ConvertToUserTime(DateTime.UtcNow, DateTimeKind.Utc);

            DateTime olderThanTime = localTime.AddMinutes(-olderThanMinutes);

            var specificRecommendationDate = new DateTime(year: 2019, month: 03, day: 28);
            // Before a fixed cut-off date every such appointment is a candidate; on and after it,
            // appointments carrying any card or transaction data are kept.
            var isBackwardCompatible = localTime <= specificRecommendationDate;
      
            if (isBackwardCompatible)
            {
                var appointmentsWithoutConsultation = _doctorAppointmentRepository.Table.Where(x => x.Active && x.Consultation == null && x.CreateDate <= olderThanTime).ToList();

                foreach (var item in appointmentsWithoutConsultation)
                {
                    // Exceptions other than InvalidOperationException are swallowed so one failing
                    // appointment does not stop the rest; an InvalidOperationException stops the
                    // loop and reaches the caller.
                    try
                    {
                        await DeleteDoctorAppointment(item);
                    }
                    catch (Exception ex)
                    {
                        if (ex is InvalidOperationException)
                            throw ex;
                    }
                }
            }
            else
            {
                // Same as the branch above, but an appointment is skipped if DebitCard,
                // NationalcardUniqueTransactionId or CancardCardNumber is set.
                var appointmentsWithoutConsultation = _doctorAppointmentRepository.Table.
                    Where(x => x.Active && x.Consultation == null && x.CreateDate <= olderThanTime && x.DebitCard == null 
                    && x.NationalcardUniqueTransactionId == null && x.CancardCardNumber == null).ToList();

                foreach (var item in appointmentsWithoutConsultation)
                {
                    // Same handling as above: only an InvalidOperationException ends the batch.
                    try
                    {
                        await DeleteDoctorAppointment(item);
                    }
                    catch (Exception ex)
                    {
                        if (ex is InvalidOperationException)
                            throw ex;
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Confirmed matters elsewhere: CustomerHasDoctorAppointmentForInterval counts only
        /// confirmed appointments as clashes.
        /// </summary>
        public void MarkDoctorAppointmentConfirmed(DoctorAppointment doctorAppointment, bool confirmed)
        {
            if (doctorAppointment == null)
                throw new ArgumentNullException("DoctorAppointment");

            doctorAppointment.Confirmed = confirmed;

            UpdateDoctorAppointment(doctorAppointment);
        }

        /// <summary>
        /// Rounds local time up to the next half hour, adds the blocked hours from settings, and
        /// moves to the next day's midnight if the result falls at or after endProgramHour. E.g.
        /// 14:20 gives 14:30, plus 2 hours gives 16:30; with endProgramHour 16 the result is
        /// tomorrow at 00:00.
        /// </summary>
        public DateTime GetAppointmentsMinimumDefaultDate(int endProgramHour)
        {
            //local time
            DateTime utcDate = DateTime.UtcNow;

            DateTime localTime = _dateTimeHelper.ConvertToUserTime(utcDate, DateTimeKind.Utc);

            TimeSpan hour;

            // A time exactly on the half hour, such as 14:30, goes to the else branch and becomes
            // 15:00; a time on the hour, such as 14:00, becomes 14:30.
            if (localTime.Minute < 30)
            {
                hour = TimeSpan.FromMinutes(localTime.Hour * 60 + 30);
            }
            else
            {
                hour = TimeSpan.FromHours(localTime.Hour + 1);
            }

            //next 2 hours (by default) aren't allowed for making appointments
            var additionalHours = TimeSpan.FromHours(_onlinePractitionerSettings.DoNotAllowAppointmentsForTheNextNoOfHours);

            hour = hour.Add(additionalHours);

            // If the added span passes midnight, Date.Add rolls into the next day, e.g. 23:10
            // becomes 23:30 plus 2 hours, which is 01:30 tomorrow; its hour is then compared with
            // endProgramHour as usual.
            DateTime minDate = localTime.Date.Add(hour);

            // Only the hour is compared, so with endProgramHour 16 a result of 15:59 stays on the
            // same day.
            if (minDate.Hour >= endProgramHour)
            {
                minDate = minDate.Date.AddDays(1);
            }

            return minDate;
        }

        /// <summary>
        /// Adds the doctor scheduled appointment interval
        /// </summary>
        /// <param name="doctorScheduledAppointmentInterval">Doctor Scheduled Appointment</param>
        public void InsertDoctorScheduledAppointmentInterval(DoctorScheduledAppointmentInterval doctorScheduledAppointmentInterval)
        {
            if (doctorScheduledAppointmentInterval == null)
                throw new ArgumentNullException("doctorScheduledAppointmentInterval");

            _doctorScheduledAppointmentIntervalRepository.Insert(doctorScheduledAppointmentInterval);

            _eventPublisher.EntityInserted(doctorScheduledAppointmentInterval);
        }

        /// <summary>
        /// Updates the doctor scheduled appointment
        /// </summary>
        /// <param name="doctorScheduledAppointmentInterval">Doctor Scheduled Appointment</param>
        public void UpdateDoctorScheduledAppointmentInterval(DoctorScheduledAppointmentInterval doctorScheduledAppointmentInterval)
        {
            if (doctorScheduledAppointmentInterval == null)
                throw new ArgumentNullException("doctorScheduledAppointmentInterval");

            _doctorScheduledAppointmentIntervalRepository.Update(doctorScheduledAppointmentInterval);

            _eventPublisher.EntityUpdated(doctorScheduledAppointmentInterval);
        }

        /// <summary>
        /// Deletes the doctor scheduled appointment interval
        /// </summary>
        /// <param name="doctorScheduledAppointmentInterval">Doctor Scheduled Appointment</param>
        public void DeleteDoctorScheduledAppointmentInterval(DoctorScheduledAppointmentInterval doctorScheduledAppointmentInterval)
        {
            if (doctorScheduledAppointmentInterval == null)
                throw new ArgumentNullException("doctorScheduledAppointmentInterval");

            _doctorScheduledAppointmentIntervalRepository.Delete(doctorScheduledAppointmentInterval);

            _eventPublisher.EntityDeleted(doctorScheduledAppointmentInterval);
        }

        /// <summary>
        /// Matches ForDate exactly, so date must carry the same time part as the stored values.
        /// Removes every interval of that specialist on that day, whether default generated or not.
        /// </summary>
        public void DeleteDoctorScheduledAppointmentIntervalsForDate(DateTime date, int nutritionistId)
        {
            var intervals = _doctorScheduledAppointmentIntervalRepository.Table
                .Where(x => x.ForDate == date && x.NutritionistId == nutritionistId).ToList();

            _doctorScheduledAppointmentIntervalRepository.Delete(intervals);
        }

        /// <summary>
        /// Removes intervals from fromDate onward; a null or false flag removes all of them, while
        /// true limits it to default-generated ones so manually added intervals survive.
        /// </summary>
        public void DeleteDoctorScheduledAppointmentIntervalsFromDate(DateTime fromDate, int nutritionistId, bool? deleteOnlyDefaultGenerated = null)
        {
            var entities = _doctorScheduledAppointmentIntervalRepository.Table
                .Where(x => x.NutritionistId == nutritionistId && x.ForDate >= fromDate);

            if (deleteOnlyDefaultGenerated.HasValue && deleteOnlyDefaultGenerated.Value)
                entities = entities.Where(x => x.DefaultGenerated);

            _doctorScheduledAppointmentIntervalRepository.Delete(entities);
        }

        /// <summary>
        /// Disabled or unknown ids are dropped silently, so the result may hold fewer items than
        /// ids.
        /// </summary>
        public IList<DoctorScheduledAppointmentInterval> GetDoctorScheduledAppointmentIntervalsForIds(int[] ids)
        {
            return _doctorScheduledAppointmentIntervalRepository.Table.Where(q => ids.Contains(q.Id) && q.Enabled == true).ToList();
        }

        /// <summary>
        /// Gets a doctor scheduled appointment interval
        /// </summary>
        /// <param name="Id">Interval Id</param>
        /// <returns>Doctor Scheduled Appointment Interval</returns>
        public DoctorScheduledAppointmentInterval GetDoctorScheduledAppointmentIntervalsById(int id)
        {
            if (id == 0)
                return null;

            return _doctorScheduledAppointmentIntervalRepository.GetById(id);
        }

        /// <summary>
        /// Start is inclusive and end exclusive: for a 10:00 to 10:30 interval, 10:00 and 10:29
        /// match but 10:30 does not. Null when no interval covers the time.
        /// </summary>
        public DoctorScheduledAppointmentInterval GetDoctorScheduledAppointmentIntervalForDateAndTime(int nutritionistId, DateTime date, TimeSpan hourAndMinute)
        {
            return _doctorScheduledAppointmentIntervalRepository.Table.
                FirstOrDefault(q => date == q.ForDate && q.NutritionistId == nutritionistId && q.StartHour <= hourAndMinute && q.EndHour > hourAndMinute);
        }

        /// <summary>
        /// Returns intervals of every state, including disabled ones, unlike the lookup by ids.
        /// </summary>
        public IList<DoctorScheduledAppointmentInterval> GetDoctorScheduledAppointmentIntervalsForDate(
            DateTime date,
            int nutritionistId)
        {
            return _doctorScheduledAppointmentIntervalRepository.Table.
                    Where(q => date == q.ForDate && q.NutritionistId == nutritionistId).ToList();
        }

        /// <summary>
        /// Gets the first time when intervals are available for each specialist id displayed as result
        /// </summary>
        /// <param name="onlineNutritionistIds">The specialists identifiers</param>
        /// <param name="date">The selected date</param>
        /// <param name="selectedHourIntervals">The selected hour intervals</param>
        /// <param name="locationId">The location identifier (0 for All locations)</param>
        /// <param name="isInClinic">Indicates if the consultation should be in clinic</param>
        /// <returns>The first datetime when specialist is available for each result specialist; The value will be null if an available interval wasn't found (for the specialist)</returns>
        public IDictionary<int, DateTime?> GetFirstAvailabilityForSpecialistIdsBySelectedAvailabilityFilters(
            List<int> onlineNutritionistIds,
            DateTime date,
            List<int> selectedHourIntervals,
            bool displayUnavailableDoctors,
            int locationId = 0,
            bool? isInClinic = null)
        {
            //The result dictionary is required to have an entry (OnlineNutritionistId, first available datetime) for each specialist from the OnlineNutritionistIds
            var firstAvailabilityForSpecialistIds = new Dictionary<int, DateTime?>();

            // Each id is handled on its own; a duplicate id would make Dictionary.Add throw an
            // ArgumentException when it is added twice.
            foreach (var nutritionistId in onlineNutritionistIds)
            {
                // Impersonation counts as admin; only an admin's search also considers
                // specialists-board courses.
                bool isAdmin = _workContext.OriginalCustomerIfImpersonated != null;

                // A course counts only if it is active and its topic mapping is enabled and its
                // topic is not deleted.
                var treatmentCourses = _onlineNutritionistTreatmentCourseRepository.Table
                    .Where(x => x.OnlineNutritionistTopicMapping.OnlineNutritionistId == nutritionistId && !x.OnlineNutritionistTopicMapping.OnlineNutritionistTopic.Deleted && x.OnlineNutritionistTopicMapping.Enabled && x.Active);

                if (!isAdmin)
                    treatmentCourses = treatmentCourses.Where(x => !x.IsSpecialistsBoard);

                // The shortest course is used, so a specialist counts as available if a slot fits
                // their quickest consultation; e.g. courses of 30 and 60 minutes search for a
                // 30-minute slot.
                var treatmentCourse = treatmentCourses.OrderBy(x => x.Duration).FirstOrDefault();

                // With no eligible course the specialist gets a null availability without any
                // search.
                DateTime? firstDateTimeAvailable = treatmentCourse == null ? null
                    : GetFirstDateWhenLongEnoughTimeSlotIsAvailableAfterDateBySpecialistId(
                        nutritionistId, treatmentCourse.Duration, date, selectedHourIntervals, locationId, isInClinic);

                // Specialists with no availability are included, as null, only when
                // displayUnavailableDoctors is true; otherwise the dictionary may have fewer
                // entries than the input ids.
                if(displayUnavailableDoctors || firstDateTimeAvailable != null)
                {
                    firstAvailabilityForSpecialistIds.Add(nutritionistId, firstDateTimeAvailable);
                }
            }

            return firstAvailabilityForSpecialistIds;
        }

        #endregion
    }
}
