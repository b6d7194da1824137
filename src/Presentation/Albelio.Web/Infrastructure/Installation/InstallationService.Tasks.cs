/*
 * Seeds the scheduled tasks and what they read. InstallScheduleTasks adds a ScheduleTask row for
 * each ITask class registered in the container that has no row yet. Its period comes from
 * ShortTaskPeriods, or one day for any task not listed there. InstallTasksData stores the tasks'
 * settings, e-mail templates, a customer role, activity log types and texts. It takes the first
 * e-mail account in the table, so it needs the account InstallSpecialistsData inserts, and
 * InstallData calls the two in that order.
 */
using System;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Logging;
using Albelio.Core.Domain.Messages;
using Albelio.Core.Domain.Tasks;
using Albelio.Core.Infrastructure;
using Albelio.Services.Configuration;
using Albelio.Services.Customers;
using Albelio.Services.Tasks;

namespace Albelio.Web.Infrastructure.Installation
{
    public partial class InstallationService
    {
        /// <summary>
        /// The period (seconds) of the tasks that run more often than once a day: the others list a day's
        /// consultations or clean up once a day
        /// </summary>
        protected static readonly (string Task, int Seconds)[] ShortTaskPeriods =
        {
            ("QueuedSmsSendTask", 60), ("UnlockCustomerAccountsTask", 300), ("SendConsultationDateReminderTask", 600),
            ("UnpaidConsultationsDeleteDoctorAppointmentsTask", 300)
        };

        /// <summary>
        /// A schedule task row, enabled, for each ITask registered in the container that has none yet
        /// </summary>
        public virtual void InstallScheduleTasks()
        {
            var repository = EngineContext.Current.Resolve<IRepository<ScheduleTask>>();
            // Loads every stored Type string once, so the filter below is an in-memory lookup per
            // task class rather than a query per class.
            var known = repository.Table.Select(t => t.Type).ToList();
            // Each registration's LimitType is the concrete class its activator builds. Filtering
            // on ITask and applying Distinct keeps one entry per task class, even if that class is
            // registered under several services.
            var taskTypes = EngineContext.Current.ContainerManager.Container.ComponentRegistry.Registrations
                .Select(r => r.Activator.LimitType).Where(t => typeof(ITask).IsAssignableFrom(t)).Distinct();
            // The Type string is the full name plus the assembly's simple name, e.g. "N.C, A" for
            // class C in namespace N of assembly A. The same form is written below, so classes
            // already stored are skipped and a second call adds only new ones. Ordering by Name
            // makes the insert order alphabetical. Seconds comes from ShortTaskPeriods when the
            // class name is listed, e.g. UnlockCustomerAccountsTask gets 300. Otherwise
            // DefaultIfEmpty supplies 86400, one day.
            foreach (var type in taskTypes.Where(t => !known.Contains(t.FullName + ", " + t.Assembly.GetName().Name)).OrderBy(t => t.Name))
                repository.Insert(new ScheduleTask
                {
                    Name = type.Name,
                    Type = type.FullName + ", " + type.Assembly.GetName().Name,
                    Seconds = ShortTaskPeriods.Where(p => p.Task == type.Name).Select(p => p.Seconds).DefaultIfEmpty(86400).First(),
                    Enabled = true
                });
        }

        /// <summary>
        /// What the scheduled tasks need on a fresh installation: their settings (the outside services' addresses those of
        /// the stand-ins, stubs/), the templates of their e-mails, their activity log types and texts
        /// </summary>
        protected virtual void InstallTasksData()
        {
            T Resolve<T>() where T : class => EngineContext.Current.Resolve<T>();
            var settingService = Resolve<ISettingService>();
            // Each pair is stored under its key exactly as written. All values are strings, the
            // numeric ones included, e.g. "24" for hours.before.consultation and "3" for
            // smsmaxtries.
            foreach (var (key, value) in new[]
            {
                ("hours.before.consultation", "24"), ("smsmaxtries", "3"), ("mobilpaysmsuser", "albelio"), ("mobilpaysmskey", "web2sms-key"),
                ("drasatrasettings.DrasatraApiUrl", "http://127.0.0.1:5110/drasatra/"), ("drasatrasettings.DrasatraAuthKey", "drasatra-key"),
                ("Alula.Settings.ApiUrl.UAT", "http://127.0.0.1:5110/alula/"), ("Alula.Settings.ClientId", "albelio"), ("Alula.Settings.Secret", "alula-secret")
            })
                settingService.SetSetting(key, value);

            // The account is taken with First, not looked up by address. On a fresh installation
            // the only account is the one InstallSpecialistsData inserted, and on an empty table
            // First throws InvalidOperationException.
            var emailAccount = Resolve<IRepository<EmailAccount>>().Table.First();
            // Makes that account the default; the settings object's other properties keep their
            // initial values.
            settingService.SaveSetting(new EmailAccountSettings { DefaultEmailAccountId = emailAccount.Id });
            var templates = Resolve<IRepository<MessageTemplate>>();
            // Each triple is a template's name, subject and body. All of them are active and sent
            // from the same account. Bodies such as "<p>%Consultations%</p>" hold nothing but one
            // token, so all of their content comes from whatever fills that token.
            foreach (var (name, subject, body) in new[]
            {
                ("Customer.ConsultationDateReminder", "Your consultation of %Consultation.Date%",
                    "<p>Hello %Customer.FullName%,</p><p>this is a reminder of your consultation with %OnlineNutritionist.FullName% on %Consultation.Date%.</p>"),
                ("Clinic.ConsultationConsentMissing", "No GDPR consent for the consultation of %Consultation.Day%",
                    "<p>Consultation %Consultation.Id% of %Consultation.Day% (%OnlineNutritionist.FullName%): no GDPR consent document from %Customers.Names%</p>"),
                ("OnlineNutritionist.OpenConsultation", "Consultation %Consultation.Id% waits for your answer",
                    "<p>The consultation %Consultation.Id% with %Customer.FullName% of %Consultation.Date% still waits for an answer.</p>"),
                ("Clinic.OpenConsultations", "Consultations waiting for an answer", "<p>%Consultations%</p>"),
                ("Clinic.CancelledConsultations", "Unpaid consultations cancelled", "<p>%Consultations%</p>"),
                ("OnlineNutritionist.TodayConsultations", "Today's consultations", "<p>Hello %OnlineNutritionist.FullName%,</p><p>%Consultations%</p>"),
                ("Customer.RecurrentQuestionnairesReminder", "Today's questionnaires",
                    "<p>Hello %Customer.FullName%,</p><p>please fill in today's questionnaires: %Questionnaires%.</p>"),
                ("Customer.CancelledUnpaidConsultation", "Your unpaid consultation was cancelled",
                    "<p>Hello %Customer.FullName%,</p><p>your consultation %Consultation.Id% with %OnlineNutritionist.FullName% was not paid in time and was cancelled.</p>"),
                ("OnlineNutritionist.NewParameterEntries", "New vital parameter entries of %Customer.FullName%",
                    "<p>Hello %OnlineNutritionist.FullName%,</p><p>%Customer.FullName% entered:<br />%VitalParameters.Entries%</p>"),
                ("Customer.VitalSignsChanges", "Your vital parameters were changed",
                    "<p>Hello %Customer.FullName%,</p><p>your specialist changed the vital parameters you measure.</p>"),
                ("Customer.ReminderToCompleteVitalParameters", "Today's vital parameters",
                    "<p>Hello %Customer.FullName%,</p><p>please enter today's vital parameters.</p>"),
                ("Order.PaymentReminder", "Your order %Order.OrderNumber% waits for its payment",
                    "<p>Hello %Customer.FullName%,</p><p>your order %Order.OrderNumber% of %Order.CreatedOn% (%Order.OrderTotal%) is not paid yet.</p>"),
                ("OrderCancelled.CustomerNotification", "Your order %Order.OrderNumber% was cancelled",
                    "<p>Hello %Customer.FullName%,</p><p>your order %Order.OrderNumber% of %Order.CreatedOn% was cancelled.</p>"),
                ("GiftCard.Notification", "A gift card from %GiftCard.SenderName%",
                    "<p>Hello %GiftCard.RecipientName%,</p><p>%GiftCard.SenderName% sends you a gift card of %GiftCard.Amount%: %GiftCard.CouponCode%</p><p>%GiftCard.Message%</p>"),
                ("Customer.NewCustomerRole", "You are now a %CustomerRole.Name% member",
                    "<p>Hello %Customer.FullName%,</p><p>you are now a %CustomerRole.Name% member of %Store.Name%.</p>"),
                ("Customer.BdayTreat", "Happy birthday, %Customer.FullName%",
                    "<p>Happy birthday, %Customer.FullName%!</p><p>Your treat: %Discount.Amount% off with the code %Discount.CouponCode%, until %Discount.EndDate%.</p>"),
                ("Customer.BackInStock", "%Product.Name% is back in stock",
                    "<p>Hello %Customer.FullName%,</p><p>%Product.Name% is back in stock.</p>")
            })
                templates.Insert(new MessageTemplate { Name = name, Subject = subject, Body = body, IsActive = true, EmailAccountId = emailAccount.Id });

            //the role the customer role task gives the customers whose purchases reach member.Privilege
            Resolve<ICustomerService>().InsertCustomerRole(new CustomerRole { Name = "Privilege", SystemName = "privilegeMember", Active = true });

            var activityLogTypes = Resolve<IRepository<ActivityLogType>>();
            // The same two keywords appear with the "ActivityLog." prefix among the resources
            // below, which hold the texts with their placeholders.
            foreach (var keyword in new[] { "LockedAccount.Unlocked", "Consultation.CanceledBySystem" })
                activityLogTypes.Insert(new ActivityLogType { SystemKeyword = keyword, Name = keyword, Enabled = true });

            var resources = Resolve<IRepository<LocaleStringResource>>();
            // The {n} markers are composite-format placeholders: "Cancelled.Consultation.Line"
            // uses {0} to {4}, so it needs five arguments. Changing a text's placeholders has to
            // match the arguments the caller formats it with.
            foreach (var (name, value) in new[]
            {
                ("ActivityLog.LockedAccount.Unlocked", "The account of {1} (customer {0}) was unlocked"),
                ("ActivityLog.Consultation.CanceledBySystem", "The unpaid consultation {0} was cancelled"),
                ("Consultation.Opened.Line", "Consultation {0}: {1} ({2}), patient {3}, {4} {5}"),
                ("Cancelled.Consultation.Line", "Consultation {0}: {1}, patient {2}, {3}, {4}"),
                ("consultation.location.online", "Online"), ("doctorarea.areas.patients", "Patients"),
                ("doctorarea.patients.customer", "Patient"), ("Notification.TodayConsultations.Specialists", "Specialists:"),
                ("common.dateandtime", "Date and time"), ("common.consultation.location", "Location"),
                ("RecurrentQuestionnaires.Notification.Subject", "Today's questionnaires"),
                ("RecurrentQuestionnaires.Notification.Body", "Please fill in today's questionnaires."),
                ("SyncOnlineNutritionistsDataTask.Failed.Admin.Message", "The specialists could not be synchronized with the availabilities system.")
            })
                resources.Insert(new LocaleStringResource { LanguageId = 1, ResourceName = name, ResourceValue = value });
        }
    }
}
