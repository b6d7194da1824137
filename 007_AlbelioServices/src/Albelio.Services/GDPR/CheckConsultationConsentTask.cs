/*
 * Finds consultations whose doctor appointment falls on tomorrow's date. For each one, it collects
 * the booking customer and every participant who has no GDPR consent documents on record. When
 * anyone is collected, their names are joined into one string and sent through the workflow
 * message service, together with the consultation and a day/month/year date string, in the default
 * admin language. Execute is the only entry point and shares no state between runs beyond the
 * injected services and settings.
 */
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Messages;
using Albelio.Services.Configuration;
using Albelio.Services.Customers;
using Albelio.Services.Doctors;
using Albelio.Services.Messages;
using Albelio.Services.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Services.GDPR
{
    class CheckConsultationConsentTask : ITask
    {
        private readonly Albelio.Services.Messages.IQueuedEmailService _queuedEmailService;
        private readonly Albelio.Services.Doctors.IDoctorService _doctorService;
        private readonly Albelio.Services.Customers.ICustomerService _customerService;
        private readonly Albelio.Services.Messages.IEmailAccountService _emailAccountService;
        private readonly Albelio.Services.Configuration.ISettingService _settingService;
        private readonly EmailAccountSettings _emailAccountSettings;
        private readonly Albelio.Services.Messages.IWorkflowMessageService _workflowMessageService;
        private readonly LocalizationSettings _localizationSettings;

        public CheckConsultationConsentTask(Albelio.Services.Messages.IQueuedEmailService queuedEmailService, Albelio.Services.Doctors.IDoctorService doctorService, Albelio.Services.Customers.ICustomerService customerService, Albelio.Services.Messages.IEmailAccountService emailAccountService, Albelio.Services.Configuration.ISettingService settingService, EmailAccountSettings emailAccountSettings, IWorkflowMessageService workflowMessageService, LocalizationSettings localizationSettings)
        {
            _queuedEmailService = queuedEmailService;
            _doctorService = doctorService;
            _customerService = customerService;
            _emailAccountService = emailAccountService;
            _settingService = settingService;
            _emailAccountSettings = emailAccountSettings;
            _workflowMessageService = workflowMessageService;
            _localizationSettings = localizationSettings;
        }

        public void Execute() {
            // DateTime.Today has a midnight time component. The equality test below therefore
            // matches only appointments stored with exactly tomorrow's date and no time of day.
            DateTime tomorrow = DateTime.Today.AddDays(1);

            // Paging from 0 to int.MaxValue loads every consultation, which is then filtered in
            // memory. Consultations without a DoctorAppointment are skipped before the date is
            // read.
            List<Albelio.Core.Domain.Doctor.Consultation> consultations = _doctorService.GetAllConsultations(null, null, null, null, 0, 0, 0M, null, null, null, null, null, null, 0, int.MaxValue).Where(c => c.DoctorAppointment != null && c.DoctorAppointment.AppointmentDate == tomorrow).ToList();

            Albelio.Core.Domain.Messages.EmailAccount emailAccount = _emailAccountService.GetEmailAccountById(_emailAccountSettings.DefaultEmailAccountId);

            string ownerEmail = _settingService.GetSettingByKey<string>("generalsettings.owner.email");

            foreach (var consultation in consultations) {
                List<Customer> customers = new List<Customer>();

                // The booking customer is taken from the consultation's navigation property, while
                // participants are loaded by id below.
                if (_customerService.GetGDPRConsentDocuments(consultation.CustomerId).Count == 0)
                {
                    customers.Add(consultation.Customer);
                }

                foreach (var participant in consultation.ConsultationParticipants)
                {
                    if (_customerService.GetGDPRConsentDocuments(participant.CustomerId).Count == 0)
                    {
                        Customer customer = _customerService.GetCustomerById(participant.CustomerId);
                        customers.Add(customer);
                    }
                }

                if (customers.Count() > 0)
                {
                    string customerNames = "";
                    foreach (var param in customers)
                    {
                        // Each name is followed by a separator, so "Ana Pop" and "Ion Rus" give
                        // "Ana Pop, Ion Rus, " with a trailing comma and space.
                        customerNames = customerNames + param.FullName + ", ";
                    }

                    // No zero padding is applied, so day 5 of month 3 gives "5/3/" followed by the
                    // year.
                    string appointmentDate = tomorrow.Day.ToString() + '/' + tomorrow.Month.ToString() + '/' + tomorrow.Year.ToString();

                    _workflowMessageService.CheckConsultationConsentTaskNotification(consultation, customerNames, appointmentDate, _localizationSettings.DefaultAdminLanguageId);

                    customers.Clear();
                }

                
            }
        }
    }
}
