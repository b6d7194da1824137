using System.Collections.Generic;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.MedicalAssistants;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Questionnaire;
using Albelio.Core.Domain.VitalParameters;

namespace Albelio.Services.Messages
{
    /// <summary>
    /// The e-mails of the consultations' scheduled tasks; a "clinic" e-mail goes to the store owner (the template's
    /// e-mail account). Each returns the queued e-mail's identifier (0 when the template is missing or inactive)
    /// </summary>
    public partial interface IWorkflowMessageService
    {
        /// <summary>
        /// Reminds a patient of a consultation that is due soon
        /// </summary>
        int SendConsultationDateReminderTaskNotification(Consultation consultation, int languageId);

        /// <summary>
        /// Tells the clinic which patients of tomorrow's consultation have no GDPR consent document
        /// </summary>
        int CheckConsultationConsentTaskNotification(Consultation consultation, string customerNames, string appointmentDate, int languageId);

        /// <summary>
        /// Tells a specialist that a consultation of theirs still waits for an answer after its date
        /// </summary>
        int SendDoctorOpenConsultations(Consultation consultation, int languageId);

        /// <summary>
        /// Tells a specialist of a specialists' board, who has an open chat, that the consultation still waits for an answer
        /// </summary>
        int SendDoctorsSpecialistsBoardOpenConsultations(Consultation consultation, int languageId, Customer specialist);

        /// <summary>
        /// Sends the clinic the list of consultations that still wait for an answer after their date
        /// </summary>
        int SendClinicOpenConsultations(string openedConsultationsInfo, int languageId);

        /// <summary>
        /// Sends the clinic the list of unpaid consultations cancelled after their date
        /// </summary>
        int SendClinicCancelledConsultations(string cancelledConsultationsInfo, int languageId);

        /// <summary>
        /// Sends a specialist (and their medical assistant) the list of today's consultations
        /// </summary>
        int SendDoctorTodayConsultations(OnlineNutritionist onlineNutritionist, string pendingConsultationsInfo, int languageId, MedicalAssistant medicalAssistant);

        /// <summary>
        /// Reminds a patient to fill in today's recurrent questionnaires
        /// </summary>
        int SendReminderToCompleteRecurrentQuestionnaires(Customer customer, List<QuestionnaireHeader> questionnaires, int languageId);

        /// <summary>
        /// Tells a patient that their unpaid consultation was cancelled
        /// </summary>
        int SendCustomerCancelledUnpaidConsultationNotification(Customer customer, OnlineNutritionist onlineNutritionist, Consultation consultation, int languageId);

        /// <summary>
        /// Sends a specialist (and their medical assistant) a patient's new entries of the vital parameters they set
        /// </summary>
        int SendDoctorNewParameterEntriesNotification(OnlineNutritionist onlineNutritionist, Customer customer, List<CustomerVitalParameterEntry> entries, int languageId, MedicalAssistant medicalAssistant);

        /// <summary>
        /// Tells a patient that their vital parameters to measure were changed
        /// </summary>
        int SendVitalSignsChangesNotification(Customer customer, int languageId);

        /// <summary>
        /// Reminds a patient to enter today's vital parameters
        /// </summary>
        int SendReminderToCompleteVitalParametersNotification(Customer customer, int languageId);
    }
}
