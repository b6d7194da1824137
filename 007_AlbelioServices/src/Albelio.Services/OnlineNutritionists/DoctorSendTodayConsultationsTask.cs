/*
 * Sends each nutritionist one message listing all of their pending consultations for today. This
 * covers consultations they lead and specialists boards they take part in. Today's consultations
 * are flattened into pairs of consultation id and nutritionist, then grouped by nutritionist. For
 * each group, the consultations are reloaded by id and rendered as localized HTML lines in that
 * nutritionist's language. The result is sent together with the nutritionist's medical assistant.
 */
using Albelio.Core;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.MedicalAssistants;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.Common;
using Albelio.Services.Doctors;
using Albelio.Services.Localization;
using Albelio.Services.MedicalAssistants;
using Albelio.Services.Messages;
using Albelio.Services.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

namespace Albelio.Services.OnlineNutritionists
{
    class DoctorSendTodayConsultationsTask : ITask
    {
        private readonly IDoctorService _doctorService;
        private readonly ILocalizationService _localizationService;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly IMedicalAssistantService _medicalAssistantService;

        private readonly IStoreContext _storeContext;
        private readonly LocalizationSettings _localizationSettings;

        public DoctorSendTodayConsultationsTask(IDoctorService doctorService, ILocalizationService localizationService, IWorkflowMessageService workflowMessageService, IMedicalAssistantService medicalAssistantService
            , IStoreContext storeContext, LocalizationSettings localizationSettings)
        {
            _doctorService = doctorService;
            _localizationService = localizationService;
            _workflowMessageService = workflowMessageService;
            _medicalAssistantService = medicalAssistantService;

            _storeContext = storeContext;
            _localizationSettings = localizationSettings;
        }

        public void Execute()
        {
            List<Consultation> pendingConsultations = _doctorService.GetTodayPendingConsultations().ToList();
            // Each pair holds a consultation id and one nutritionist who must hear about it. The
            // id is kept rather than the entity, because the consultation is fetched again by id
            // further down.
            List<Tuple<int,OnlineNutritionist>> onlineNutritionists = new List<Tuple<int, OnlineNutritionist>>();
            // Every pending consultation adds a pair for its own nutritionist.
            onlineNutritionists.AddRange(pendingConsultations.Select(x => new Tuple<int, OnlineNutritionist>(x.Id, x.OnlineNutritionist)));
            // Board participants add further pairs, but only those that carry a nutritionist id,
            // using the participant's consultation id.
            onlineNutritionists.AddRange(pendingConsultations.SelectMany(x => x.ConsultationParticipants).Where(y => y.OnlineNutritionistId != null).Select(y => new Tuple<int, OnlineNutritionist>(y.ConsultationId, y.OnlineNutritionist)));

            // Grouping uses the OnlineNutritionist type's equality, so one message is built per
            // distinct nutritionist key.
            var nutritionistConsultations = onlineNutritionists.GroupBy(x => x.Item2);

            foreach (var nutritionistConsultation in nutritionistConsultations)
            {
                StringBuilder pendingConsultationsInfo = new StringBuilder();
                // The message language comes from the nutritionist's customer attribute for the
                // current store, falling back to the default admin language; all labels below use
                // it.
                var customerLanguageId = nutritionistConsultation.Key.Customer.GetAttribute<int?>(Core.Domain.Customers.SystemCustomerAttributeNames.LanguageId, _storeContext.CurrentStore.Id) ?? _localizationSettings.DefaultAdminLanguageId;                          

                foreach (var consultationItem in nutritionistConsultation)
                {
                    var consultation = _doctorService.GetConsultationById(consultationItem.Item1);
                    // The combined date and hour is formatted as day/month/year hours:minutes in
                    // 24-hour form with the invariant culture. When no date is available, the null
                    // result adds nothing to the line.
                    var appointmentDate = consultation.GetAppointmentDateAndHour()?.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
                    // The other specialists' names are fetched for every consultation but appear
                    // in the line only for specialists boards.
                    var otherSpecialistsDisplayName = _doctorService.GetConsultationOtherSpecialistsNames(consultation);
                    // Uses the localized name of the first interval's location. Any missing step
                    // (no appointment, no interval or no location) falls back to the
                    // online-location resource text.
                    var formatedLocationName = consultation.DoctorAppointment?.AppointmentIntervals.FirstOrDefault()?.Location?.GetLocalized(x => x.Name) ?? _localizationService.GetResource("consultation.location.online");

                    // Group consultations list all patient names under a patients label; single
                    // ones show the one customer's full name.
                    if (consultation.IsGroupConsultation)
                    {
                        var consultationPatientsNames = _doctorService.GetConsultationPatientsNames(consultation);
                        // The line is built as: id, patients label and names, optional specialists
                        // label and names for boards, date label and value, and location label and
                        // value, ending in an HTML break. For example, a group consultation with
                        // id 42 at an online location starts with "42, " and ends with the
                        // online-location text and " <br />".
                        pendingConsultationsInfo.AppendLine(string.Format( $"{consultation.Id}, " + _localizationService.GetResource("doctorarea.areas.patients", customerLanguageId, true, "") + ": " + consultationPatientsNames + ", "
                            + (consultation.IsSpecialistsBoard ? _localizationService.GetResource("Notification.TodayConsultations.Specialists", customerLanguageId, true, "") + " " + otherSpecialistsDisplayName + ", " : "")
                            + _localizationService.GetResource("common.dateandtime", customerLanguageId, true, "") + ": " + appointmentDate + ", " + _localizationService.GetResource("common.consultation.location", customerLanguageId, true, "")+": " 
                            + formatedLocationName +" <br />"));
                    }
                    else
                    {
                        pendingConsultationsInfo.AppendLine(string.Format( $"{consultation.Id}, " + _localizationService.GetResource("doctorarea.patients.customer", customerLanguageId, true, "") + " " + consultation.Customer.FullName + ", "
                            + (consultation.IsSpecialistsBoard ? _localizationService.GetResource("Notification.TodayConsultations.Specialists", customerLanguageId, true, "") + " " + otherSpecialistsDisplayName + ", " : "")
                            + _localizationService.GetResource("common.dateandtime", customerLanguageId, true, "") + ": " + appointmentDate + ", " + _localizationService.GetResource("common.consultation.location", customerLanguageId, true, "")+": " + formatedLocationName + " <br />"));
                    }
                }

                // The assistant is looked up by the nutritionist's id and passed along with the
                // message, whatever the lookup returns.
                MedicalAssistant medicalAssistant = _medicalAssistantService.GetMedicalAssistantByOnlineNutritionistId(nutritionistConsultation.Key.Id);
                _workflowMessageService.SendDoctorTodayConsultations(nutritionistConsultation.Key, pendingConsultationsInfo.ToString(), customerLanguageId, medicalAssistant);
            }

        }
    }
}
