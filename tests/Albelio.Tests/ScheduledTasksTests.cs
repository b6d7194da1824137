using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Albelio.Core.Data;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Logging;
using Albelio.Core.Domain.MedicalAssistants;
using Albelio.Core.Domain.Messages;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Questionnaire;
using Albelio.Core.Domain.Tasks;
using Albelio.Core.Infrastructure;
using Albelio.Services.Configuration;
using Albelio.Services.Tasks;
using Albelio.Stubs.Messages;
using Xunit;

namespace Albelio.Tests
{
    /// <summary>
    /// The scheduled tasks (issue 11), each run by the task manager from its ScheduleTask row, as the program runs it;
    /// the outside servers are the stand-ins of stubs/Albelio.Stubs.Telemedicine on 127.0.0.1:5119 (App.config)
    /// </summary>
    public class ScheduledTasksTests : IClassFixture<ScheduledTasksTests.OutsideServers>
    {
        public const string OutsideServersUrl = "http://127.0.0.1:5119/";

        /// <summary>
        /// The stand-ins of the outside servers (built with the solution), started for these tests
        /// </summary>
        public class OutsideServers : IDisposable
        {
            private readonly Process _process;

            public OutsideServers()
            {
                var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(root.FullName, "Albelio.sln")))
                    root = root.Parent;
                var project = Path.Combine(root.FullName, "stubs", "Albelio.Stubs.Telemedicine");
                var program = Directory.GetFiles(Path.Combine(project, "bin"), "Albelio.Stubs.Telemedicine.dll", SearchOption.AllDirectories).First();
                _process = Process.Start(new ProcessStartInfo("dotnet", $"\"{program}\" --urls {OutsideServersUrl.TrimEnd('/')} --Logging:LogLevel:Default=Warning")
                {
                    WorkingDirectory = project, UseShellExecute = false
                });
                for (var i = 0; i < 300; i++)
                {
                    try { using (new TcpClient("127.0.0.1", 5119)) return; }
                    catch (SocketException) { System.Threading.Thread.Sleep(100); }
                }
                throw new InvalidOperationException("The outside servers' stand-in did not start.");
            }

            public void Dispose() => _process.Kill();
        }

        private static T Resolve<T>() where T : class
        {
            Program.Start();
            return EngineContext.Current.Resolve<T>();
        }

        private static IRepository<T> Table<T>() where T : Albelio.Core.BaseEntity => Resolve<IRepository<T>>();

        /// <summary>
        /// Runs a task through the task manager: its row, with its last start, end and success
        /// </summary>
        private static ScheduleTask Run(string taskName)
        {
            var row = Table<ScheduleTask>().Table.Single(t => t.Name == taskName);
            TaskManager.Instance.RunTask(row);
            return Table<ScheduleTask>().GetById(row.Id);
        }

        private static T Insert<T>(T entity) where T : Albelio.Core.BaseEntity
        {
            Table<T>().Insert(entity);
            return entity;
        }

        private static Customer NewCustomer(string firstName) => Insert(new Customer
        {
            CustomerGuid = Guid.NewGuid(), FirstName = firstName, LastName = "Test", Active = true, CreatedOnUtc = DateTime.UtcNow,
            Email = firstName.ToLower() + Guid.NewGuid().ToString("N").Substring(0, 6) + "@albelio.test"
        });

        private static OnlineNutritionist NewSpecialist(string firstName)
        {
            var customer = NewCustomer(firstName);
            return Insert(new OnlineNutritionist { CustomerId = customer.Id, Customer = customer, FirstName = firstName, LastName = "Test", Active = true });
        }

        /// <summary>
        /// A consultation of a patient with a specialist, its appointment on the day and at the hour given
        /// </summary>
        private static Consultation NewConsultation(OnlineNutritionist specialist, Customer patient, ConsultationStatus status, DateTime day,
            bool paid = true, int hour = 10)
        {
            var interval = Insert(new DoctorScheduledAppointmentInterval
            {
                NutritionistId = specialist.Id, ForDate = day.Date, StartHour = TimeSpan.FromHours(hour), EndHour = TimeSpan.FromHours(hour + 1), Busy = true, Enabled = true
            });
            var appointment = new DoctorAppointment { NutritionistId = specialist.Id, AppointmentDate = day.Date, Active = true, Confirmed = true, CreateDate = DateTime.Now };
            appointment.AppointmentIntervals.Add(interval);
            Insert(appointment);
            //a consultation is of one of the specialist's services (a treatment course of a topic)
            var topic = Insert(new OnlineNutritionistTopic { Name = "Tasks topic", CreatedOnUtc = DateTime.UtcNow });
            var mapping = Insert(new OnlineNutritionistTopicMapping { OnlineNutritionistId = specialist.Id, OnlineNutritionistTopicId = topic.Id, Enabled = true, CreatedOnUtc = DateTime.UtcNow });
            var course = Insert(new OnlineNutritionistTreatmentCourse { OnlineNutritionistTopicMappingId = mapping.Id, Title = "Visit", Cost = 100, Active = true });
            return Insert(new Consultation
            {
                CustomerId = patient.Id, OnlineNutritionistId = specialist.Id, DoctorAppointmentId = appointment.Id, ConsultationStatus = (int)status,
                IsPaidByCustomer = paid, CreatedOnUtc = DateTime.UtcNow, ChosenDoctorConsultationTypeId = course.Id
            });
        }

        /// <summary>
        /// Runs code with the test assembly's configuration (App.config): outside a web host, once System.Web is in use,
        /// Mono reads the configuration of the machine's web root instead (the web program reads its Web.config)
        /// </summary>
        private static void WithAppConfig(Action run)
        {
            var field = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            var webConfiguration = field.GetValue(null);
            field.SetValue(null, Activator.CreateInstance(Type.GetType("System.Configuration.ClientConfigurationSystem, System.Configuration"), true));
            try { run(); }
            finally { field.SetValue(null, webConfiguration); }
        }

        private static List<QueuedEmail> EmailsTo(string email) => Table<QueuedEmail>().Table.Where(e => e.To == email).ToList();

        private static string Clinic => Table<EmailAccount>().Table.First().Email;

        [Fact]
        public void A_customer_whose_lockout_has_ended_is_unlocked_and_one_still_locked_out_is_not()
        {
            var ended = Insert(new Customer { CustomerGuid = Guid.NewGuid(), Email = "ended@albelio.test", FailedLoginCount = 5, LockedOutOnUtc = DateTime.UtcNow.AddMinutes(-1) });
            var locked = Insert(new Customer { CustomerGuid = Guid.NewGuid(), Email = "locked@albelio.test", FailedLoginCount = 5, LockedOutOnUtc = DateTime.UtcNow.AddYears(100) });

            Assert.NotNull(Run("UnlockCustomerAccountsTask").LastSuccessUtc);

            Assert.Equal(((short)0, (DateTime?)null), (ended.FailedLoginCount, ended.LockedOutOnUtc));
            Assert.NotNull(locked.LockedOutOnUtc);
            Assert.Contains(Table<ActivityLog>().Table, a => a.Comment.Contains("ended@albelio.test"));
        }

        [Fact]
        public void A_ready_sms_is_sent_to_web2sms_and_marked_sent_and_one_out_of_tries_is_left()
        {
            Resolve<ISettingService>().SetSetting("smsmaxtries", 3);
            var ready = Insert(new Sms { PhoneNo = "0721000111", Text = "See you tomorrow " + Guid.NewGuid() });
            var outOfTries = Insert(new Sms { PhoneNo = "0721000222", Text = "Never sent", SentTries = 3 });

            WithAppConfig(() => Run("QueuedSmsSendTask"));

            Assert.Equal((1, true), (ready.SentTries, ready.SentOnUtc.HasValue));
            Assert.Contains(ready.Text, new WebClient().DownloadString(OutsideServersUrl + "web2sms/received"));
            Assert.Equal((3, (DateTime?)null), (outOfTries.SentTries, outOfTries.SentOnUtc));
        }

        [Fact]
        public void The_drasatra_sync_brings_its_locations_specialities_and_specialists()
        {
            var settings = Resolve<ISettingService>();
            //the sync disables what Drasatra does not hold: the other tests' rows are put back afterwards
            var topics = Table<OnlineNutritionistTopic>().Table.ToDictionary(t => t, t => t.Deleted);
            var locations = Table<Location>().Table.ToDictionary(l => l, l => l.Enabled);
            var specialists = Table<OnlineNutritionist>().Table.ToDictionary(o => o, o => o.Active);
            settings.SetSetting("drasatrasettings.DrasatraApiUrl", OutsideServersUrl + "drasatra/");
            settings.SetSetting("storeinformationsettings.specialistavailabilitiessystem", "Drasatra");
            try
            {
                Assert.NotNull(Run("SyncOnlineNutritionistsDataTask").LastSuccessUtc);
            }
            finally
            {
                settings.SetSetting("storeinformationsettings.specialistavailabilitiessystem", "Telemedica");
                foreach (var topic in topics) topic.Key.Deleted = topic.Value;
                foreach (var location in locations) location.Key.Enabled = location.Value;
                foreach (var specialist in specialists) specialist.Key.Active = specialist.Value;
                Table<Location>().Update(locations.Keys);
            }

            Assert.Equal(new[] { "Central clinic", "North clinic" }, Table<Location>().Table.Where(l => l.ExternalId != null).OrderBy(l => l.ExternalId).Select(l => l.Name));
            Assert.Equal(new[] { "Cardiology", "Nutrition" }, Table<OnlineNutritionistTopic>().Table.Where(t => t.ExternalId != null).OrderBy(t => t.ExternalId).Select(t => t.Name));
            var ana = Table<OnlineNutritionist>().Table.Single(o => o.AvailabilitiesExternalId == 301);
            Assert.Equal(("Ana Pop", true), (ana.FullName, ana.Active));
            Assert.Equal("Cardiology consultation", Table<OnlineNutritionistTreatmentCourse>().Table.Single(c => c.ExternalId == 401).Title);
        }

        [Fact]
        public void A_reminder_is_queued_once_for_a_consultation_due_within_the_configured_hours()
        {
            var specialist = NewSpecialist("Remo");
            var soon = NewConsultation(specialist, NewCustomer("Soon"), ConsultationStatus.Pending, DateTime.Today.AddDays(1));
            var later = NewConsultation(specialist, NewCustomer("Later"), ConsultationStatus.Pending, DateTime.Today.AddDays(3));

            Run("SendConsultationDateReminderTask");
            Run("SendConsultationDateReminderTask");

            Assert.Equal((true, false), (soon.ReminderSent, later.ReminderSent));
            Assert.Contains("Remo Test", EmailsTo(soon.Customer.Email).Single().Body);
            Assert.Empty(EmailsTo(later.Customer.Email));
        }

        [Fact]
        public void A_task_that_fails_is_logged_and_the_next_task_still_runs()
        {
            var settings = Resolve<ISettingService>();
            settings.SetSetting("hours.before.consultation", "");
            ScheduleTask failed;
            try
            {
                failed = Run("SendConsultationDateReminderTask");
            }
            finally
            {
                settings.SetSetting("hours.before.consultation", "24");
            }

            Assert.True(failed.LastSuccessUtc == null || failed.LastSuccessUtc < failed.LastStartUtc);
            Assert.NotNull(failed.LastEndUtc);
            Assert.Contains(Table<Log>().Table, l => l.ShortMessage.StartsWith("Error while running the 'SendConsultationDateReminderTask' schedule task"));
            var next = Run("DeleteLogsTask");
            Assert.True(next.LastSuccessUtc >= next.LastStartUtc);
        }

        [Fact]
        public void The_clinic_is_told_of_tomorrows_patients_without_a_gdpr_consent()
        {
            var specialist = NewSpecialist("Gdpr");
            var without = NewConsultation(specialist, NewCustomer("Without"), ConsultationStatus.Pending, DateTime.Today.AddDays(1));
            var with = NewConsultation(specialist, NewCustomer("With"), ConsultationStatus.Pending, DateTime.Today.AddDays(1));
            Insert(new GDPRConsentDocument { CustomerId = with.CustomerId, DownloadId = 1 });

            Run("CheckConsultationConsentTask");

            var emails = EmailsTo(Clinic).Where(e => e.Body.Contains("(Gdpr Test)")).ToList();
            Assert.Contains("Without Test", emails.Single().Body);
        }

        [Fact]
        public void Past_consultations_still_waiting_for_an_answer_are_mailed_to_their_specialist_and_the_clinic()
        {
            var specialist = NewSpecialist("Waiting");
            var open = NewConsultation(specialist, NewCustomer("Open"), ConsultationStatus.WaitingAnswer, DateTime.Today.AddDays(-2));
            open.StartDate = DateTime.Today.AddDays(-2);
            var answered = NewConsultation(specialist, NewCustomer("Answered"), ConsultationStatus.AnswerGiven, DateTime.Today.AddDays(-2));
            answered.StartDate = DateTime.Today.AddDays(-2);
            Table<Consultation>().Update(open);

            Run("CheckPastOpenedConsultationsTask");

            Assert.Contains("consultation " + open.Id + " ", EmailsTo(specialist.Customer.Email).Single().Body);
            var clinic = EmailsTo(Clinic).Last(e => e.Subject == "Consultations waiting for an answer").Body;
            Assert.Contains("Open Test", clinic);
            Assert.DoesNotContain("Answered Test", clinic);
        }

        [Fact]
        public void Unpaid_consultations_past_their_day_expire_and_the_others_stay()
        {
            var specialist = NewSpecialist("Unpaid");
            var past = NewConsultation(specialist, NewCustomer("Past"), ConsultationStatus.NotPaid, DateTime.Today.AddDays(-1), paid: false);
            var future = NewConsultation(specialist, NewCustomer("Future"), ConsultationStatus.NotPaid, DateTime.Today.AddDays(1), paid: false);

            Run("CloseUnopenedConsultationsTask");

            Assert.Equal((int)ConsultationStatus.NotPaidAndExpired, past.ConsultationStatus);
            Assert.Equal((int)ConsultationStatus.NotPaid, future.ConsultationStatus);
        }

        [Fact]
        public void A_specialist_and_their_assistant_get_the_list_of_todays_paid_consultations()
        {
            var specialist = NewSpecialist("Today");
            var assistant = Insert(new MedicalAssistant { OnlineNutritionistId = specialist.Id, FirstName = "Asis", LastName = "Tent", Email = "asis" + specialist.Id + "@albelio.test" });
            var today = NewConsultation(specialist, NewCustomer("Paid"), ConsultationStatus.Pending, DateTime.Today, hour: 15);
            NewConsultation(specialist, NewCustomer("Notpaid"), ConsultationStatus.Pending, DateTime.Today, paid: false);

            Run("DoctorSendTodayConsultationsTask");

            var body = EmailsTo(specialist.Customer.Email).Single().Body;
            Assert.Contains(today.Id + ", Patient Paid Test, Date and time: " + DateTime.Today.ToString("dd/MM/yyyy") + " 15:00", body);
            Assert.DoesNotContain("Notpaid", body);
            Assert.Equal(body, EmailsTo(assistant.Email).Single().Body);
        }

        [Fact]
        public void Todays_recurrent_questionnaires_are_assigned_and_expired_associations_invalidated()
        {
            var type = Insert(new QuestionnaireType { Name = "Recurrent", SystemName = QuestionnaireTypes.RecurrentQuestionnaire.ToString() });
            var questionnaire = Insert(new QuestionnaireHeader { QuestionnaireName = "Daily pressure", QuestionnaireTypeId = type.Id, IsActive = true });
            var patient = NewCustomer("Recurrent");
            Insert(new QuestionnaireRecurrenceDoctorAssociation { QuestionnaireId = questionnaire.Id, CustomerId = patient.Id, FromDate = DateTime.Today.AddDays(-1), ToDate = DateTime.Today.AddDays(5) });
            var expired = Insert(new QuestionnaireRecurrenceDoctorAssociation { QuestionnaireId = questionnaire.Id, CustomerId = patient.Id, FromDate = DateTime.Today.AddDays(-9), ToDate = DateTime.Today.AddDays(-1) });

            Run("AssignRecurrentQuestionnairesToPatientsTask");

            Assert.Single(Table<QuestionnaireResponseHeader>().Table, r => r.AssignedToId == patient.Id && r.QuestionnaireHeaderId == questionnaire.Id && r.IsEditable);
            Assert.NotNull(expired.InvalidatedOnUtc);
            Assert.Single(Table<MessageInbox>().Table, m => m.ToUserId == patient.Id);
            Assert.Contains("Daily pressure", EmailsTo(patient.Email).Single().Body);
            Assert.Contains(NotificationsHubService.Updates, u => u.StartsWith("UpdateCustomerNotificationsByType(" + patient.CustomerGuid));
        }

        [Fact]
        public void Logs_older_than_the_configured_months_are_deleted()
        {
            Resolve<ISettingService>().SetSetting("DeleteLogsTask.Log.DeleteInterval.Months", 2);
            var old = Insert(new Log { ShortMessage = "old", CreatedOnUtc = DateTime.Today.AddMonths(-3) });
            var recent = Insert(new Log { ShortMessage = "recent", CreatedOnUtc = DateTime.Today.AddMonths(-1) });

            Run("DeleteLogsTask");

            Assert.Null(Table<Log>().GetById(old.Id));
            Assert.NotNull(Table<Log>().GetById(recent.Id));
        }
    }
}
