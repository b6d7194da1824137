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

namespace Albelio.Services.Messages
{
    public partial class WorkflowMessageService
    {
        protected virtual Tuple<string, string>[] ConsultationTokens(Consultation consultation) => new[]
        {
            Tuple.Create("%Consultation.Id%", consultation.Id.ToString()),
            Tuple.Create("%Consultation.Date%", consultation.GetAppointmentDateAndHour()?.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture)),
            Tuple.Create("%Customer.FullName%", consultation.Customer?.FullName),
            Tuple.Create("%OnlineNutritionist.FullName%", consultation.OnlineNutritionist?.FullName)
        };

        public virtual int SendConsultationDateReminderTaskNotification(Consultation consultation, int languageId)
        {
            return SendNotification("Customer.ConsultationDateReminder", languageId, consultation.Customer.Email, consultation.Customer.FullName,
                ConsultationTokens(consultation));
        }

        public virtual int CheckConsultationConsentTaskNotification(Consultation consultation, string customerNames, string appointmentDate, int languageId)
        {
            return SendNotification("Clinic.ConsultationConsentMissing", languageId, null, null,
                ConsultationTokens(consultation).Concat(new[] { Tuple.Create("%Customers.Names%", customerNames), Tuple.Create("%Consultation.Day%", appointmentDate) }).ToArray());
        }

        public virtual int SendDoctorOpenConsultations(Consultation consultation, int languageId)
        {
            return SendNotification("OnlineNutritionist.OpenConsultation", languageId, consultation.OnlineNutritionist.Customer.Email,
                consultation.OnlineNutritionist.FullName, ConsultationTokens(consultation));
        }

        public virtual int SendDoctorsSpecialistsBoardOpenConsultations(Consultation consultation, int languageId, Customer specialist)
        {
            return SendNotification("OnlineNutritionist.OpenConsultation", languageId, specialist.Email, specialist.FullName, ConsultationTokens(consultation));
        }

        public virtual int SendClinicOpenConsultations(string openedConsultationsInfo, int languageId)
        {
            return SendNotification("Clinic.OpenConsultations", languageId, null, null, Tuple.Create("%Consultations%", openedConsultationsInfo));
        }

        public virtual int SendClinicCancelledConsultations(string cancelledConsultationsInfo, int languageId)
        {
            return SendNotification("Clinic.CancelledConsultations", languageId, null, null, Tuple.Create("%Consultations%", cancelledConsultationsInfo));
        }

        public virtual int SendDoctorTodayConsultations(OnlineNutritionist onlineNutritionist, string pendingConsultationsInfo, int languageId, MedicalAssistant medicalAssistant)
        {
            var tokens = new[] { Tuple.Create("%OnlineNutritionist.FullName%", onlineNutritionist.FullName), Tuple.Create("%Consultations%", pendingConsultationsInfo) };
            if (medicalAssistant != null && !medicalAssistant.IsDeleted && !string.IsNullOrEmpty(medicalAssistant.Email))
                SendNotification("OnlineNutritionist.TodayConsultations", languageId, medicalAssistant.Email, medicalAssistant.FirstName + " " + medicalAssistant.LastName, tokens);
            return SendNotification("OnlineNutritionist.TodayConsultations", languageId, onlineNutritionist.Customer.Email, onlineNutritionist.FullName, tokens);
        }

        public virtual int SendReminderToCompleteRecurrentQuestionnaires(Customer customer, List<QuestionnaireHeader> questionnaires, int languageId)
        {
            return SendNotification("Customer.RecurrentQuestionnairesReminder", languageId, customer.Email, customer.FullName,
                Tuple.Create("%Customer.FullName%", customer.FullName), Tuple.Create("%Questionnaires%", string.Join(", ", questionnaires.Select(q => q.QuestionnaireName))));
        }

        public virtual int SendCustomerCancelledUnpaidConsultationNotification(Customer customer, OnlineNutritionist onlineNutritionist, Consultation consultation, int languageId)
        {
            return SendNotification("Customer.CancelledUnpaidConsultation", languageId, customer.Email, customer.FullName, ConsultationTokens(consultation));
        }
    }
}
