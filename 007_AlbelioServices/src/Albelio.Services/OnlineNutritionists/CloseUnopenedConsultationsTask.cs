/*
 * Handles unpaid consultations whose appointment day has already passed, updating their status in
 * one of two ways depending on the configured availabilities system. Under the old system, each is
 * given the NotPaidOrParticipating status with a cancellation time and added as a line to a report
 * sent to the clinic. Under any other system, each is only marked NotPaidAndExpired with an update
 * time, and no message is sent.
 */
using Albelio.Core.Domain.Localization;
using Albelio.Services.Doctors;
using Albelio.Services.Localization;
using Albelio.Services.Tasks;
using System;
using System.Linq;
using System.Text;
using Albelio.Services.Messages;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain;

namespace Albelio.Services.OnlineNutritionists
{
    class CloseUnopenedConsultationsTask : ITask
    {
        private readonly IDoctorService _doctorService;
        private readonly ILocalizationService _localizationService;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly LocalizationSettings _localizationSettings;
        private readonly Core.Domain.StoreInformationSettings _storeInformationSettings;

        public CloseUnopenedConsultationsTask(IDoctorService doctorService, ILocalizationService localizationService, 
            IWorkflowMessageService workflowMessageService, LocalizationSettings localizationSettings, Core.Domain.StoreInformationSettings storeInformationSettings)
        {
            _doctorService = doctorService;
            _localizationService = localizationService;            
            _workflowMessageService = workflowMessageService;
            _localizationSettings = localizationSettings;
            _storeInformationSettings = storeInformationSettings;
        }

        public void Execute()
        {
            // Only the date parts are compared, in local time, so an appointment earlier today is
            // not yet included. One from any earlier day is included. Consultations without an
            // appointment are dropped before the date is read.
            var allConsultations = _doctorService.GetAllConsultations(consultationStatus: (int)ConsultationStatus.NotPaid).ToList().Where(x => x.DoctorAppointment !=null && x.DoctorAppointment.AppointmentDate.Date.CompareTo(DateTime.Now.Date) < 0).ToList();
            var cancelledConsultationsInfo = new StringBuilder();

            // The two branches give the same consultations different statuses; only this one
            // records CancelledOnUtc and reports to the clinic.
            if (_storeInformationSettings.SpecialistAvailabilitiesSystem == Core.Domain.AvailabilitiesSystem.SpecialistAvailabilitiesSystem.Old)
            {
                foreach (var consultation in allConsultations)
                {
                    consultation.ConsultationStatus = (int)ConsultationStatus.NotPaidOrParticipating;
                    consultation.CancelledOnUtc = DateTime.UtcNow;
                    // Each consultation is saved before its report line is built, so the saves do
                    // not depend on the message being sent.
                    _doctorService.UpdateConsultation(consultation);

                    // Board consultations list the other specialists' names; otherwise the single
                    // nutritionist's full name is used.
                    string specialistsName = consultation.IsSpecialistsBoard ? _doctorService.GetConsultationOtherSpecialistsNames(consultation) : consultation.OnlineNutritionist.FullName;
                    // The template's five values are the id, specialist names, patient name,
                    // appointment date and final cost. The date is passed unformatted, so it is
                    // rendered with the template's own format or the current culture's.
                    string cancelledConsultationRow = string.Format(_localizationService.GetResource("Cancelled.Consultation.Line"),
                        consultation.Id,
                        specialistsName,
                        consultation.Customer.FullName,
                        consultation.DoctorAppointment.AppointmentDate,
                        consultation.FinalCost);

                    cancelledConsultationsInfo.AppendLine(cancelledConsultationRow + "<br />");
                }

                // The clinic message is sent only when at least one consultation was changed.
                if (allConsultations.Any())
                {
                    _workflowMessageService.SendClinicCancelledConsultations(cancelledConsultationsInfo.ToString(), _localizationSettings.DefaultAdminLanguageId);
                }
            }
            else
            {
                foreach (var consultation in allConsultations)
                {
                    // In this branch the consultation's UpdatedOnUtc is set and CancelledOnUtc is
                    // left unchanged.
                    consultation.ConsultationStatus = (int)ConsultationStatus.NotPaidAndExpired;
                    consultation.UpdatedOnUtc = DateTime.UtcNow;
                    _doctorService.UpdateConsultation(consultation);
                }
            }

        }
    }
}
