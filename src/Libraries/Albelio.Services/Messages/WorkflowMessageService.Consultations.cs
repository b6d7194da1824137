/*
 * Sends e-mail notifications about consultations, questionnaires and vital parameters through
 * SendNotification. Each call names a message template and a language and passes %key% tokens with
 * their values. Most consultation messages share the token set built by ConsultationTokens,
 * extended where a template needs more, and messages for a specialist can also go to their medical
 * assistant through SendToSpecialistAndAssistant. Clinic messages pass null for the recipient
 * address and name. Each method returns the int from its last SendNotification call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.MedicalAssistants;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Questionnaire;
using Albelio.Core.Domain.VitalParameters;

namespace Albelio.Services.Messages
{
    public partial class WorkflowMessageService
    {
        /// <summary>
        /// Builds new token pairs for a consultation: its Id, the appointment as day/month/year
        /// with 24-hour time, and both parties' full names. The invariant culture keeps / and : as
        /// separators on any server. A consultation with no appointment date, customer or
        /// nutritionist gives a null value for that token instead of throwing.
        /// </summary>
        protected virtual Tuple<string, string>[] ConsultationTokens(Consultation consultation) => new[]
        {
            Tuple.Create("%Consultation.Id%", consultation.Id.ToString()),
            Tuple.Create("%Consultation.Date%", consultation.GetAppointmentDateAndHour()?.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture)),
            Tuple.Create("%Customer.FullName%", consultation.Customer?.FullName),
            Tuple.Create("%OnlineNutritionist.FullName%", consultation.OnlineNutritionist?.FullName)
        };

        public virtual int SendConsultationDateReminderTaskNotification(Consultation consultation, int languageId)
        {
            // Reads consultation.Customer directly, so the consultation must have its customer
            // loaded; a null customer throws NullReferenceException before anything is sent.
            return SendNotification("Customer.ConsultationDateReminder", languageId, consultation.Customer.Email, consultation.Customer.FullName,
                ConsultationTokens(consultation));
        }

        public virtual int CheckConsultationConsentTaskNotification(Consultation consultation, string customerNames, string appointmentDate, int languageId)
        {
            // Appends the customer names and the day, both passed in as ready-made text, to the
            // shared consultation tokens.
            return SendNotification("Clinic.ConsultationConsentMissing", languageId, null, null,
                ConsultationTokens(consultation).Concat(new[] { Tuple.Create("%Customers.Names%", customerNames), Tuple.Create("%Consultation.Day%", appointmentDate) }).ToArray());
        }

        public virtual int SendDoctorOpenConsultations(Consultation consultation, int languageId)
        {
            // Goes to the consultation's own nutritionist, whose address comes from their
            // Customer.
            return SendNotification("OnlineNutritionist.OpenConsultation", languageId, consultation.OnlineNutritionist.Customer.Email,
                consultation.OnlineNutritionist.FullName, ConsultationTokens(consultation));
        }

        public virtual int SendDoctorsSpecialistsBoardOpenConsultations(Consultation consultation, int languageId, Customer specialist)
        {
            // Uses the same template as SendDoctorOpenConsultations but sends to the given
            // customer, while %OnlineNutritionist.FullName% still names the consultation's
            // nutritionist.
            return SendNotification("OnlineNutritionist.OpenConsultation", languageId, specialist.Email, specialist.FullName, ConsultationTokens(consultation));
        }

        public virtual int SendClinicOpenConsultations(string openedConsultationsInfo, int languageId)
        {
            // The %Consultations% value is inserted as passed, already composed by the caller.
            return SendNotification("Clinic.OpenConsultations", languageId, null, null, Tuple.Create("%Consultations%", openedConsultationsInfo));
        }

        public virtual int SendClinicCancelledConsultations(string cancelledConsultationsInfo, int languageId)
        {
            return SendNotification("Clinic.CancelledConsultations", languageId, null, null, Tuple.Create("%Consultations%", cancelledConsultationsInfo));
        }

        public virtual int SendDoctorTodayConsultations(OnlineNutritionist onlineNutritionist, string pendingConsultationsInfo, int languageId, MedicalAssistant medicalAssistant)
        {
            // Unlike the other consultation messages, this one carries only the nutritionist's
            // name and the list text, not the per-consultation tokens.
            return SendToSpecialistAndAssistant("OnlineNutritionist.TodayConsultations", onlineNutritionist, medicalAssistant, languageId,
                Tuple.Create("%OnlineNutritionist.FullName%", onlineNutritionist.FullName), Tuple.Create("%Consultations%", pendingConsultationsInfo));
        }

        /// <summary>
        /// Sends a message to a specialist and, when they have one, to their medical assistant
        /// </summary>
        protected virtual int SendToSpecialistAndAssistant(string templateName, OnlineNutritionist onlineNutritionist, MedicalAssistant medicalAssistant, int languageId,
            params Tuple<string, string>[] tokens)
        {
            // The assistant gets a copy only when present, not deleted and with an address, named
            // by first and last name joined by a space; the result of this send is discarded.
            if (medicalAssistant != null && !medicalAssistant.IsDeleted && !string.IsNullOrEmpty(medicalAssistant.Email))
                SendNotification(templateName, languageId, medicalAssistant.Email, medicalAssistant.FirstName + " " + medicalAssistant.LastName, tokens);
            // The specialist is always sent to, and only this result is returned.
            return SendNotification(templateName, languageId, onlineNutritionist.Customer.Email, onlineNutritionist.FullName, tokens);
        }

        public virtual int SendReminderToCompleteRecurrentQuestionnaires(Customer customer, List<QuestionnaireHeader> questionnaires, int languageId)
        {
            // Questionnaire names are joined with a comma and a space, so "Sleep" and "Diet" give
            // "Sleep, Diet", and an empty list gives an empty string.
            return SendNotification("Customer.RecurrentQuestionnairesReminder", languageId, customer.Email, customer.FullName,
                Tuple.Create("%Customer.FullName%", customer.FullName), Tuple.Create("%Questionnaires%", string.Join(", ", questionnaires.Select(q => q.QuestionnaireName))));
        }

        public virtual int SendCustomerCancelledUnpaidConsultationNotification(Customer customer, OnlineNutritionist onlineNutritionist, Consultation consultation, int languageId)
        {
            // The tokens take %Customer.FullName% from the consultation's customer, while the
            // recipient is the customer argument.
            return SendNotification("Customer.CancelledUnpaidConsultation", languageId, customer.Email, customer.FullName, ConsultationTokens(consultation));
        }

        public virtual int SendDoctorNewParameterEntriesNotification(OnlineNutritionist onlineNutritionist, Customer customer, List<CustomerVitalParameterEntry> entries, int languageId, MedicalAssistant medicalAssistant)
        {
            // Each entry becomes its parameter name, a comma and its measurement time in UTC,
            // formatted as in ConsultationTokens, with entries separated by <br />; an entry with
            // no map gives ", " followed by the time.
            return SendToSpecialistAndAssistant("OnlineNutritionist.NewParameterEntries", onlineNutritionist, medicalAssistant, languageId,
                Tuple.Create("%OnlineNutritionist.FullName%", onlineNutritionist.FullName), Tuple.Create("%Customer.FullName%", customer.FullName),
                Tuple.Create("%VitalParameters.Entries%", string.Join("<br />", entries.Select(e =>
                    e.VitalParametersCustomCustomerMap?.Name + ", " + e.MeasuredOnUtc.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture)))));
        }

        public virtual int SendVitalSignsChangesNotification(Customer customer, int languageId)
        {
            // Only the customer's full name is passed as a token, both here and in the reminder
            // below.
            return SendNotification("Customer.VitalSignsChanges", languageId, customer.Email, customer.FullName, Tuple.Create("%Customer.FullName%", customer.FullName));
        }

        public virtual int SendReminderToCompleteVitalParametersNotification(Customer customer, int languageId)
        {
            return SendNotification("Customer.ReminderToCompleteVitalParameters", languageId, customer.Email, customer.FullName, Tuple.Create("%Customer.FullName%", customer.FullName));
        }
    }
}
