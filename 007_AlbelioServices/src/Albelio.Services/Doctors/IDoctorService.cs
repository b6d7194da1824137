/*
 * Declares the operations of the doctor service over consultations, appointments and their
 * scheduled intervals, specialist availability, customer reviews, language nomenclators and
 * consultation reports. Most filters are optional parameters with defaults of 0, null or empty
 * text. The paged methods take pageIndex and pageSize, with int.MaxValue as the default size, so
 * leaving the size out asks for everything in one page. The admin cancellation in
 * ConsultationService calls UpdateDoctorAppointment, then UpdateConsultation, then
 * InsertConsultationCancelReason on this interface.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Albelio.Core;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Doctors;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.Doctor;

namespace Albelio.Services.Doctors
{
    /// <summary>
    /// Doctor (specialist) service interface: consultations, appointments, availabilities, reviews and languages
    /// </summary>
    public partial interface IDoctorService
    {
        bool CustomerHasDoctorAppointmentForInterval(int customerId, DoctorScheduledAppointmentInterval appInterval, int consDuration);

        /// <summary>
        /// Review search takes int codes for approved, complain, type and deleted, an optional
        /// creation date range and doctor and customer names, and returns a paged list.
        /// </summary>
        IPagedList<CustomerReview> CustomerReview(string customerReviewContent = "", DateTime? customerReviewDateCreated = null, DateTime? customerReviewDateEnd = null, int approved = 0, int complain = 0, string doctorFirstName = null, string doctorLastName = null, string customerFirstName = null, string customerLastName = null, int type = 0, int deleted = 0, int consultationId = 0, int pageIndex = 0, int pageSize = int.MaxValue);

        void DeleteCustomerReview(CustomerReview customerReview);

        /// <summary>
        /// The method is asynchronous, so callers must await the returned Task; the argument gives
        /// the age threshold in minutes.
        /// </summary>
        Task DeleteDoctorAppointmentWithoutConsultation(int olderThanMinutes);

        /// <summary>
        /// deleteOnlyDefaultGenerated is a nullable bool, so callers have three choices: null, true
        /// or false.
        /// </summary>
        void DeleteDoctorScheduledAppointmentIntervalsFromDate(DateTime fromDate, int nutritionistId, bool? deleteOnlyDefaultGenerated = null);

        void DeleteLanguageNomenclator(LanguageNomenclator language);

        /// <summary>
        /// Accepts both a single consultationStatus code and an optional array
        /// consultationStatuses, alongside appointment and creation date ranges.
        /// </summary>
        IPagedList<Consultation> GetAllConsultations(DateTime? appointmentFromUtc = null, DateTime? appointmentToUtc = null, DateTime? createdFromUtc = null, DateTime? createdToUtc = null, int requireClinicVisit = 0, int consultationStatus = 0, decimal price = 0, bool? deleted = null, bool? isPaid = null, string customerFirstName = null, string customerLastName = null, string doctorFirstName = null, string doctorLastName = null, int pageIndex = 0, int pageSize = int.MaxValue, int[] consultationStatuses = null);

        IList<DateTime> GetAllDaysServiceIsNotAvailableByMonthAndYear(int nutritionistId, int month, int year, int duration);

        List<LanguageNomenclator> GetAllLanguages();

        IPagedList<LanguageNomenclator> GetAllLanguagesSearch(string searchName, string searchCode, int pageIndex = 0, int pageSize = int.MaxValue);

        IList<DoctorScheduledAppointmentInterval> GetAllLongEnoughTimeSlotsByNutritionistIdAndDate(int nutritionistId, DateTime date, int duration, TimeSpan startHour);

        IList<DoctorAppointment> GetAppointmentsForDoctorAndDate(DateTime appointmentDate, int nutritionistId);

        Consultation GetConsultationById(int consultationId);

        /// <summary>
        /// The tuple pairs a count in Item1 with a decimal value in Item2 for the given statuses
        /// and period.
        /// </summary>
        Tuple<int, decimal> GetConsultationCountAndValueForStatusAndPeriod(DateTime? startDate = null, DateTime? endDate = null, List<ConsultationStatus> consultationStatuses = null);

        IList<ConsultationUploadedFile> GetConsultationFilesByConsultationId(int consultationId, int? uploadedById = null);

        /// <summary>
        /// includeMainSpecialist defaults to false, while includeMainCustomer below defaults to
        /// true; both use ", " as the default separator.
        /// </summary>
        string GetConsultationOtherSpecialistsNames(Consultation consultation, bool includeMainSpecialist = false, string separator = ", ");

        string GetConsultationPatientsNames(Consultation consultation, bool includeMainCustomer = true, string separator = ", ");

        IList<Consultation> GetConsultationsByOnlineNutritionistId(int nutritionistId, bool? isPaid = null);

        IList<Consultation> GetConsultationsByTopicId(int topicId);

        IPagedList<OnlineNutritionistTopicsReportLine> GetConsultationsForTopicsReport(DateTime? startDate = null, DateTime? endDate = null, bool isPaid = true, IList<int> consultationStatuses = null, IList<string> topics = null, IList<string> doctors = null, int pageIndex = 0, int pageSize = int.MaxValue);

        CustomerReview GetCustomerReviewById(int id);

        DoctorAppointment GetDoctorAppointmentById(int appointmentId);

        DoctorScheduledAppointmentInterval GetDoctorScheduledAppointmentIntervalForDateAndTime(int nutritionistId, DateTime date, TimeSpan hourAndMinute);

        DoctorScheduledAppointmentInterval GetDoctorScheduledAppointmentIntervalsById(int id);

        IList<DoctorScheduledAppointmentInterval> GetDoctorScheduledAppointmentIntervalsForDate(DateTime date, int nutritionistId);

        /// <summary>
        /// Returns a map from specialist id to a nullable date, so each specialist's entry may hold
        /// null.
        /// </summary>
        IDictionary<int, DateTime?> GetFirstAvailabilityForSpecialistIdsBySelectedAvailabilityFilters(List<int> onlineNutritionistIds, DateTime date, List<int> selectedHourIntervals, bool displayUnavailableDoctors, int locationId = 0, bool? isInClinic = null);

        /// <summary>
        /// The result is nullable; the hour intervals, location and clinic filters are optional.
        /// </summary>
        DateTime? GetFirstDateWhenLongEnoughTimeSlotIsAvailableAfterDateBySpecialistId(int nutritionistId, int duration, DateTime startDate, List<int> selectedHourIntervals = null, int locationId = 0, bool? isInClinic = null);

        List<Consultation> GetFutureAppointmentsIncludingCurrentDayByOnlineNutritionistId(int onlineNutritionistId);

        LanguageNomenclator GetLanguageById(int langId);

        DateTime? GetLastConsultationDateForOnlineNutritionistId(int nutritionistId);

        DateTime? GetLastSetAvailabilityDateForOnlineNutritionistId(int nutritionistId);

        List<Consultation> GetPastOpenedConsultations(int doctorId = 0);

        IPagedList<PatientsConsultationsReportLine> GetPatientsConsultationsByTopic(DateTime? startDate = null, DateTime? endDate = null, bool isPaid = true, IList<int> consultationStatuses = null, IList<string> topics = null, string patientName = null, string patientEmail = null, int pageIndex = 0, int pageSize = int.MaxValue);

        IPagedList<SpecialistsConsultationsReportLine> GetSpecialistsConsultationsByTopicAndNutritionist(DateTime? startDate = null, DateTime? endDate = null, bool isPaid = true, IList<int> consultationStatuses = null, IList<string> topics = null, IList<string> nutritionists = null, int pageIndex = 0, int pageSize = int.MaxValue);

        /// <summary>
        /// Returns the same count-and-value pair as GetConsultationCountAndValueForStatusAndPeriod.
        /// </summary>
        Tuple<int, decimal> GetTodayConsultationCountAndValueForStatus(DateTime? startDate = null, DateTime? endDate = null, List<ConsultationStatus> consultationStatuses = null);

        List<Consultation> GetTodayPendingConsultations();

        IList<Consultation> GetUnpaidConsultations();

        /// <summary>
        /// The admin cancellation inserts a reason here after saving the consultation's new status.
        /// </summary>
        void InsertConsultationCancelReason(ConsultationCancelReason entity);

        void InsertDoctorScheduledAppointmentInterval(DoctorScheduledAppointmentInterval doctorScheduledAppointmentInterval);

        bool OnlineNutritionistHasFutureAppointments(int onlineNutritionistId);

        bool TrueIfAnyConsultationsByTreatmentCourseId(int treatmentCourseId);

        void UpdateConsultation(Consultation consultation);

        void UpdateCustomerReview(CustomerReview customerReview);

        /// <summary>
        /// The admin cancellation calls this after freeing the appointment's intervals and setting
        /// Active to false.
        /// </summary>
        void UpdateDoctorAppointment(DoctorAppointment doctorAppointment);

        void UpdateLanguageNomenclator(LanguageNomenclator language);
    }
}
