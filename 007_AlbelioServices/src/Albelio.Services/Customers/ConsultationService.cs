/*
 * Cancels consultations on behalf of the administration. When there is an appointment, it is first
 * freed in the availabilities system chosen by the store setting. Only if that succeeds are its
 * intervals marked free and the appointment deactivated locally. The consultation's status and
 * timestamps are then saved, and a cancel reason is added through the doctor service. A failure in
 * the availabilities system returns an error response, and nothing is saved locally.
 */
using System;
using Albelio.Core.Domain;
using Albelio.Core.Domain.Doctor;
using Albelio.Services.Consultations;
using Albelio.Services.DoctorAvailabilities;
using Albelio.Services.Doctors;
using Albelio.Services.Helpers;
using Albelio.Services.Localization;

namespace Albelio.Services.Customers
{
    /// <summary>
    /// Consultation service: cancellations made by the administration
    /// </summary>
    public partial class ConsultationService : IConsultationService
    {
        private readonly IDoctorService _doctorService;
        private readonly ILocalizationService _localizationService;
        private readonly StoreInformationSettings _storeInformationSettings;

        public ConsultationService(IDoctorService doctorService, ILocalizationService localizationService,
            StoreInformationSettings storeInformationSettings)
        {
            _doctorService = doctorService;
            _localizationService = localizationService;
            _storeInformationSettings = storeInformationSettings;
        }

        /// <summary>
        /// Cancels a consultation: its appointment's intervals are freed (in the availabilities system, then here),
        /// it takes the new status and the reason is kept
        /// </summary>
        public virtual ChangeConsultationResponse CancelConsultationByAdmin(Consultation consultation, ConsultationStatus consultationStatus,
            string cancelReason, bool showSuccessNotification = true, string cancelReasonResource = null)
        {
            if (consultation == null)
                throw new ArgumentNullException(nameof(consultation));

            // A consultation without an appointment skips the freeing step and is still cancelled.
            var appointment = consultation.DoctorAppointment;
            if (appointment != null)
            {
                // The provider is picked on each call from the store setting, so a changed setting
                // applies to the next cancellation.
                var availabilitiesProvider = AvailabilitiesProviderFactory.GetAvailabilitiesProvider(_storeInformationSettings.SpecialistAvailabilitiesSystem);
                // When Execute reports false, the localized error is returned before any local
                // change is saved.
                if (!Executor.Execute(() => availabilitiesProvider.CancelConsultationFreeIntervals(appointment.Id, cancelReason)))
                    return new ChangeConsultationResponse { Success = false, Message = _localizationService.GetResource("Admin.Consultations.Cancel.Error") };

                // Local intervals are freed only after the provider succeeded, so the local data
                // follows the availabilities system.
                foreach (var interval in appointment.AppointmentIntervals)
                    interval.Busy = false;
                appointment.Active = false;
                _doctorService.UpdateDoctorAppointment(appointment);
            }

            consultation.ConsultationStatus = (int)consultationStatus;
            // Both timestamps get the same UTC value from one DateTime.UtcNow read.
            consultation.CancelledOnUtc = consultation.UpdatedOnUtc = DateTime.UtcNow;
            _doctorService.UpdateConsultation(consultation);

            // When a resource key is given it is stored instead of the free-text reason, although
            // the free text is what went to the availabilities provider.
            _doctorService.InsertConsultationCancelReason(new ConsultationCancelReason
            {
                ConsultationId = consultation.Id,
                Reason = string.IsNullOrEmpty(cancelReasonResource) ? cancelReason : cancelReasonResource,
                CreatedOnUtc = DateTime.UtcNow
            });

            // With showSuccessNotification false the message is empty, but Success is still true.
            return new ChangeConsultationResponse
            {
                Success = true,
                Message = showSuccessNotification ? _localizationService.GetResource("Admin.Consultations.Cancelled") : ""
            };
        }
    }
}
