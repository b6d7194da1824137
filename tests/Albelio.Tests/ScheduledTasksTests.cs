/*
 * Runs the program's scheduled tasks end to end against its database and checks what each task
 * leaves behind. A class fixture first starts the Albelio.Stubs.Telemedicine program as a separate
 * process that answers the HTTP calls some tasks make. Each test inserts its own rows through
 * repositories from the program's engine, runs one named task through TaskManager, then reads the
 * affected entities, queued emails, logs or the local server's received lists. Some tests change
 * settings and restore them in finally blocks, because every test shares the same database and
 * setting values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Albelio.Core.Data;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.CustomCampaigns;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Discounts;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Logging;
using Albelio.Core.Domain.MedicalAssistants;
using Albelio.Core.Domain.Messages;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Core.Domain.Questionnaire;
using Albelio.Core.Domain.Tasks;
using Albelio.Core.Domain.VitalParameters;
using Albelio.Core.Infrastructure;
using Albelio.Services.Configuration;
using Albelio.Services.Tasks;
using Albelio.Stubs.Messages;
using Xunit;

namespace Albelio.Tests
{
    /// <summary>
    /// The scheduled tasks, each run by the task manager from its ScheduleTask row, as the program runs it;
    /// the outside servers are the stand-ins of stubs/Albelio.Stubs.Telemedicine on 127.0.0.1:5119 (App.config)
    /// </summary>
    public class ScheduledTasksTests : IClassFixture<ScheduledTasksTests.OutsideServers>
    {
        /// <summary>
        /// Used both to start the local server process and in settings that point tasks at it; the
        /// trailing slash lets paths such as "web2sms/received" be appended directly.
        /// </summary>
        public const string OutsideServersUrl = "http://127.0.0.1:5119/";

        /// <summary>
        /// The stand-ins of the outside servers (built with the solution), started for these tests
        /// </summary>
        public class OutsideServers : IDisposable
        {
            /// <summary>
            /// The server process started once for the whole test class; xUnit builds the
            /// IClassFixture before the first test and disposes it after the last.
            /// </summary>
            private readonly Process _process;

            public OutsideServers()
            {
                // Walks up from the test binaries' folder to the folder that holds Albelio.sln, so
                // the tests must run from inside the solution tree.
                var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(root.FullName, "Albelio.sln")))
                    root = root.Parent;
                var project = Path.Combine(root.FullName, "stubs", "Albelio.Stubs.Telemedicine");
                // Takes the first built Albelio.Stubs.Telemedicine.dll found under any bin
                // subfolder; First throws if that project has not been built.
                var program = Directory.GetFiles(Path.Combine(project, "bin"), "Albelio.Stubs.Telemedicine.dll", SearchOption.AllDirectories).First();
                _process = Process.Start(new ProcessStartInfo("dotnet", $"\"{program}\" --urls {OutsideServersUrl.TrimEnd('/')} --Logging:LogLevel:Default=Warning")
                {
                    WorkingDirectory = project, UseShellExecute = false
                });
                // Polls the port until it accepts a connection: 300 tries at 100 ms apart allow
                // about 30 seconds for start-up before the fixture throws.
                for (var i = 0; i < 300; i++)
                {
                    // The TcpClient constructor connects at once and throws SocketException while
                    // nothing listens; the first connection that succeeds ends the constructor.
                    try { using (new TcpClient("127.0.0.1", 5119)) return; }
                    catch (SocketException) { System.Threading.Thread.Sleep(100); }
                }
                throw new InvalidOperationException("The outside servers' stand-in did not start.");
            }

            /// <summary>
            /// Kills the server process when the test class is finished, so later runs can bind
            /// port 5119 again.
            /// </summary>
            public void Dispose() => _process.Kill();
        }

        /// <summary>
        /// Calls Program.Start before every lookup, so the engine in EngineContext.Current is set
        /// up whichever test runs first.
        /// </summary>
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
            // Single throws unless exactly one ScheduleTask row has this name, so a renamed or
            // duplicated task fails the test here.
            var row = Table<ScheduleTask>().Table.Single(t => t.Name == taskName);
            TaskManager.Instance.RunTask(row);
            // Reads the row again by id after the run, so the caller sees the start, end and
            // success times the task manager recorded.
            return Table<ScheduleTask>().GetById(row.Id);
        }

        /// <summary>
        /// Returns the same instance it inserted, so callers can chain inserts and use the
        /// generated Id at once.
        /// </summary>
        private static T Insert<T>(T entity) where T : Albelio.Core.BaseEntity
        {
            Table<T>().Insert(entity);
            return entity;
        }

        /// <summary>
        /// Six hex characters of a fresh GUID keep each email unique across runs, for example
        /// "soon" plus "3fa2c1" at albelio.test, so EmailsTo finds only this test's mail.
        /// </summary>
        private static Customer NewCustomer(string firstName) => Insert(new Customer
        {
            CustomerGuid = Guid.NewGuid(), FirstName = firstName, LastName = "Test", Active = true, CreatedOnUtc = DateTime.UtcNow,
            Email = firstName.ToLower() + Guid.NewGuid().ToString("N").Substring(0, 6) + "@albelio.test"
        });

        /// <summary>
        /// A specialist is an OnlineNutritionist tied to its own customer, and that customer's
        /// email is where the specialist's mail is queued.
        /// </summary>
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
            // Books one hour on the day: with the default hour of 10 the interval runs from 10:00
            // to 11:00, and the tasks read that time as the consultation's time.
            var interval = Insert(new DoctorScheduledAppointmentInterval
            {
                NutritionistId = specialist.Id, ForDate = day.Date, StartHour = TimeSpan.FromHours(hour), EndHour = TimeSpan.FromHours(hour + 1), Busy = true, Enabled = true
            });
            var appointment = new DoctorAppointment { NutritionistId = specialist.Id, AppointmentDate = day.Date, Active = true, Confirmed = true, CreateDate = DateTime.Now };
            // The interval has to be in the appointment's collection before the appointment is
            // inserted, so both are saved together.
            appointment.AppointmentIntervals.Add(interval);
            Insert(appointment);
            //a consultation is of one of the specialist's services (a treatment course of a topic)
            var topic = Insert(new OnlineNutritionistTopic { Name = "Tasks topic", CreatedOnUtc = DateTime.UtcNow });
            var mapping = Insert(new OnlineNutritionistTopicMapping { OnlineNutritionistId = specialist.Id, OnlineNutritionistTopicId = topic.Id, Enabled = true, CreatedOnUtc = DateTime.UtcNow });
            var course = Insert(new OnlineNutritionistTreatmentCourse { OnlineNutritionistTopicMappingId = mapping.Id, Title = "Visit", Cost = 100, Active = true });
            // The consultation links the patient, the specialist, the appointment and the
            // treatment course; paid maps to IsPaidByCustomer, which several tasks filter on.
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
            // configSystem is a private static field of ConfigurationManager that holds the object
            // answering every configuration read.
            var field = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            var webConfiguration = field.GetValue(null);
            // The true argument lets Activator call ClientConfigurationSystem's non-public
            // constructor, which reads the test assembly's own configuration file.
            field.SetValue(null, Activator.CreateInstance(Type.GetType("System.Configuration.ClientConfigurationSystem, System.Configuration"), true));
            // The finally block puts the earlier configuration object back even when the task
            // throws, so later code keeps reading the same configuration as before.
            try { run(); }
            finally { field.SetValue(null, webConfiguration); }
        }

        /// <summary>
        /// Reads queued emails only, not sent mail, so the checks work without a mail server.
        /// </summary>
        private static List<QueuedEmail> EmailsTo(string email) => Table<QueuedEmail>().Table.Where(e => e.To == email).ToList();

        /// <summary>
        /// The clinic address is the email of the first EmailAccount row; First throws if no
        /// account exists.
        /// </summary>
        private static string Clinic => Table<EmailAccount>().Table.First().Email;

        [Fact]
        public void A_customer_whose_lockout_has_ended_is_unlocked_and_one_still_locked_out_is_not()
        {
            // Both customers have five failed logins; one lockout ended a minute ago, and the
            // other lasts a hundred years, so only the first should be unlocked.
            var ended = Insert(new Customer { CustomerGuid = Guid.NewGuid(), Email = "ended@albelio.test", FailedLoginCount = 5, LockedOutOnUtc = DateTime.UtcNow.AddMinutes(-1) });
            var locked = Insert(new Customer { CustomerGuid = Guid.NewGuid(), Email = "locked@albelio.test", FailedLoginCount = 5, LockedOutOnUtc = DateTime.UtcNow.AddYears(100) });

            // A non-null LastSuccessUtc shows the task manager recorded the run as successful.
            Assert.NotNull(Run("UnlockCustomerAccountsTask").LastSuccessUtc);

            // These checks read the inserted instances themselves rather than a fresh read, so
            // they pass only when the task's updates reach the objects the test holds.
            Assert.Equal(((short)0, (DateTime?)null), (ended.FailedLoginCount, ended.LockedOutOnUtc));
            Assert.NotNull(locked.LockedOutOnUtc);
            Assert.Contains(Table<ActivityLog>().Table, a => a.Comment.Contains("ended@albelio.test"));
        }

        [Fact]
        public void A_ready_sms_refused_by_web2sms_is_tried_again_then_sent_and_marked_sent_and_one_out_of_tries_is_left()
        {
            var settings = Resolve<ISettingService>();
            // With a maximum of 3 tries, the second SMS, already at 3 tries, should not be sent
            // again.
            settings.SetSetting("smsmaxtries", 3);
            var ready = Insert(new Sms { PhoneNo = "0721000111", Text = "See you tomorrow " + Guid.NewGuid() });
            var outOfTries = Insert(new Sms { PhoneNo = "0721000222", Text = "Never sent", SentTries = 3 });
            // A wrong key makes the SMS endpoint refuse the first run; the correct key is set back
            // in the finally block, even if the run throws.
            settings.SetSetting("mobilpaysmskey", "wrong-key");
            try
            {
                // The SMS sending code reads the test assembly's configuration, so the run goes
                // through WithAppConfig.
                WithAppConfig(() => Run("QueuedSmsSendTask"));
            }
            finally
            {
                settings.SetSetting("mobilpaysmskey", "web2sms-key");
            }
            // The refused attempt still counts as a try, 0 to 1, and leaves SentOnUtc empty.
            Assert.Equal((1, false), (ready.SentTries, ready.SentOnUtc.HasValue));
            Assert.Contains(Table<Log>().Table, l => l.ShortMessage == "Error sending sms. authentication failed");

            // The second run uses the restored key, so the same SMS is sent on its second try.
            WithAppConfig(() => Run("QueuedSmsSendTask"));

            Assert.Equal((2, true), (ready.SentTries, ready.SentOnUtc.HasValue));
            // The GUID in the text makes it unique, so finding it in the server's received list
            // proves this SMS, not another test's, was delivered.
            Assert.Contains(ready.Text, new WebClient().DownloadString(OutsideServersUrl + "web2sms/received"));
            // Still at 3 tries and unsent: the run skipped the SMS that had used all its tries.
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
            // Points the sync at the local server's drasatra path and selects that availabilities
            // system for the run; the other system is selected again afterwards.
            settings.SetSetting("drasatrasettings.DrasatraApiUrl", OutsideServersUrl + "drasatra/");
            settings.SetSetting("storeinformationsettings.specialistavailabilitiessystem", "Drasatra");
            try
            {
                // The sync has to finish successfully before the restoring in the finally block.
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

            // Only rows with an ExternalId come from the sync; ordering by that id gives the two
            // locations and topics in the order the server lists them.
            Assert.Equal(new[] { "Central clinic", "North clinic" }, Table<Location>().Table.Where(l => l.ExternalId != null).OrderBy(l => l.ExternalId).Select(l => l.Name));
            Assert.Equal(new[] { "Cardiology", "Nutrition" }, Table<OnlineNutritionistTopic>().Table.Where(t => t.ExternalId != null).OrderBy(t => t.ExternalId).Select(t => t.Name));
            // Single proves the sync created exactly one specialist for external id 301, and that
            // it is active.
            var ana = Table<OnlineNutritionist>().Table.Single(o => o.AvailabilitiesExternalId == 301);
            Assert.Equal(("Ana Pop", true), (ana.FullName, ana.Active));
            Assert.Equal("Cardiology consultation", Table<OnlineNutritionistTreatmentCourse>().Table.Single(c => c.ExternalId == 401).Title);
        }

        [Fact]
        public void A_reminder_is_queued_once_for_a_consultation_due_within_the_configured_hours()
        {
            var specialist = NewSpecialist("Remo");
            // One consultation is tomorrow and one in three days, so only the first falls inside
            // the reminder window.
            var soon = NewConsultation(specialist, NewCustomer("Soon"), ConsultationStatus.Pending, DateTime.Today.AddDays(1));
            var later = NewConsultation(specialist, NewCustomer("Later"), ConsultationStatus.Pending, DateTime.Today.AddDays(3));

            // The task runs twice: ReminderSent has to stop the second run from queueing another
            // mail, which Single below checks.
            Run("SendConsultationDateReminderTask");
            Run("SendConsultationDateReminderTask");

            Assert.Equal((true, false), (soon.ReminderSent, later.ReminderSent));
            // The reminder names the specialist, built as first name plus "Test" by NewSpecialist.
            Assert.Contains("Remo Test", EmailsTo(soon.Customer.Email).Single().Body);
            Assert.Empty(EmailsTo(later.Customer.Email));
        }

        [Fact]
        public void A_task_that_fails_is_logged_and_the_next_task_still_runs()
        {
            var settings = Resolve<ISettingService>();
            // An empty hours setting makes the reminder task throw, so its failure handling can be
            // checked; the setting goes back to 24 afterwards.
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

            // A failed run leaves LastSuccessUtc either empty or older than this run's start,
            // while LastEndUtc is still set.
            Assert.True(failed.LastSuccessUtc == null || failed.LastSuccessUtc < failed.LastStartUtc);
            Assert.NotNull(failed.LastEndUtc);
            Assert.Contains(Table<Log>().Table, l => l.ShortMessage.StartsWith("Error while running the 'SendConsultationDateReminderTask' schedule task"));
            // Running another task right after the failure shows the task manager still runs tasks
            // and records their success.
            var next = Run("DeleteLogsTask");
            Assert.True(next.LastSuccessUtc >= next.LastStartUtc);
        }

        [Fact]
        public void The_clinic_is_told_of_tomorrows_patients_without_a_gdpr_consent()
        {
            var specialist = NewSpecialist("Gdpr");
            var without = NewConsultation(specialist, NewCustomer("Without"), ConsultationStatus.Pending, DateTime.Today.AddDays(1));
            var with = NewConsultation(specialist, NewCustomer("With"), ConsultationStatus.Pending, DateTime.Today.AddDays(1));
            // Only the second patient has a consent document, so only the first should be named in
            // the clinic's mail.
            Insert(new GDPRConsentDocument { CustomerId = with.CustomerId, DownloadId = 1 });

            Run("CheckConsultationConsentTask");

            // The specialist's name in brackets picks this test's mail out of everything queued to
            // the shared clinic address.
            var emails = EmailsTo(Clinic).Where(e => e.Body.Contains("(Gdpr Test)")).ToList();
            Assert.Contains("Without Test", emails.Single().Body);
        }

        [Fact]
        public void Past_consultations_still_waiting_for_an_answer_are_mailed_to_their_specialist_and_the_clinic()
        {
            var specialist = NewSpecialist("Waiting");
            // Both consultations started two days ago; only the one still waiting for an answer
            // should be reported.
            var open = NewConsultation(specialist, NewCustomer("Open"), ConsultationStatus.WaitingAnswer, DateTime.Today.AddDays(-2));
            open.StartDate = DateTime.Today.AddDays(-2);
            var answered = NewConsultation(specialist, NewCustomer("Answered"), ConsultationStatus.AnswerGiven, DateTime.Today.AddDays(-2));
            answered.StartDate = DateTime.Today.AddDays(-2);
            // Update saves the StartDate changed on the instance after it was inserted.
            Table<Consultation>().Update(open);
            //an appointment with no hour booked
            var unbooked = NewConsultation(NewSpecialist("Unbooked"), NewCustomer("Unbooked"), ConsultationStatus.WaitingAnswer, DateTime.Today.AddDays(-2));
            unbooked.StartDate = DateTime.Today.AddDays(-2);
            Table<Consultation>().Update(unbooked);
            // Emptying the appointment's intervals leaves the consultation with no booked hour,
            // the case the existing comment describes.
            var appointment = Table<DoctorAppointment>().GetById(unbooked.DoctorAppointmentId);
            appointment.AppointmentIntervals.Clear();
            Table<DoctorAppointment>().Update(appointment);

            Run("CheckPastOpenedConsultationsTask");

            // The space after the id keeps, for example, consultation 12 from matching the text
            // for consultation 123; Single checks that the specialist got one mail.
            Assert.Contains("consultation " + open.Id + " ", EmailsTo(specialist.Customer.Email).Single().Body);
            // Last takes the newest clinic mail with this subject, since earlier runs may have
            // queued others to the same address.
            var clinic = EmailsTo(Clinic).Last(e => e.Subject == "Consultations waiting for an answer").Body;
            Assert.Contains("Open Test", clinic);
            Assert.Contains("Unbooked Test", clinic);
            Assert.DoesNotContain("Answered Test", clinic);
        }

        [Fact]
        public void Unpaid_consultations_past_their_day_expire_and_the_others_stay()
        {
            var specialist = NewSpecialist("Unpaid");
            // Both are unpaid: yesterday's should expire and tomorrow's should keep its NotPaid
            // status.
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
            // The paid consultation is booked at 15:00 and the unpaid one at the default 10:00;
            // only the paid one may appear in the list.
            var today = NewConsultation(specialist, NewCustomer("Paid"), ConsultationStatus.Pending, DateTime.Today, hour: 15);
            NewConsultation(specialist, NewCustomer("Notpaid"), ConsultationStatus.Pending, DateTime.Today, paid: false);

            Run("DoctorSendTodayConsultationsTask");

            var body = EmailsTo(specialist.Customer.Email).Single().Body;
            // The expected line joins id, patient name and the day as dd/MM/yyyy with the hour,
            // for example "5, Patient Paid Test, Date and time: 01/02/2025 15:00".
            Assert.Contains(today.Id + ", Patient Paid Test, Date and time: " + DateTime.Today.ToString("dd/MM/yyyy") + " 15:00", body);
            Assert.DoesNotContain("Notpaid", body);
            // The assistant gets exactly the same body as the specialist.
            Assert.Equal(body, EmailsTo(assistant.Email).Single().Body);
        }

        [Fact]
        public void Todays_recurrent_questionnaires_are_assigned_and_expired_associations_invalidated()
        {
            var type = Insert(new QuestionnaireType { Name = "Recurrent", SystemName = QuestionnaireTypes.RecurrentQuestionnaire.ToString() });
            var questionnaire = Insert(new QuestionnaireHeader { QuestionnaireName = "Daily pressure", QuestionnaireTypeId = type.Id, IsActive = true });
            var patient = NewCustomer("Recurrent");
            // This association covers today, from yesterday to five days ahead, so a response is
            // assigned for today.
            Insert(new QuestionnaireRecurrenceDoctorAssociation { QuestionnaireId = questionnaire.Id, CustomerId = patient.Id, FromDate = DateTime.Today.AddDays(-1), ToDate = DateTime.Today.AddDays(5) });
            // This association ended yesterday, so it should be marked invalidated and not
            // assigned.
            var expired = Insert(new QuestionnaireRecurrenceDoctorAssociation { QuestionnaireId = questionnaire.Id, CustomerId = patient.Id, FromDate = DateTime.Today.AddDays(-9), ToDate = DateTime.Today.AddDays(-1) });

            Run("AssignRecurrentQuestionnairesToPatientsTask");

            // Single with IsEditable proves exactly one open response was created for the patient,
            // not one per association.
            Assert.Single(Table<QuestionnaireResponseHeader>().Table, r => r.AssignedToId == patient.Id && r.QuestionnaireHeaderId == questionnaire.Id && r.IsEditable);
            Assert.NotNull(expired.InvalidatedOnUtc);
            Assert.Single(Table<MessageInbox>().Table, m => m.ToUserId == patient.Id);
            Assert.Contains("Daily pressure", EmailsTo(patient.Email).Single().Body);
            // Updates holds the hub calls as text; the check looks for the notifications update
            // that starts with the patient's CustomerGuid.
            Assert.Contains(NotificationsHubService.Updates, u => u.StartsWith("UpdateCustomerNotificationsByType(" + patient.CustomerGuid));
        }

        [Fact]
        public void Logs_older_than_the_configured_months_are_deleted()
        {
            // With a two-month limit, a log from three months ago is deleted and one from a month
            // ago is kept.
            Resolve<ISettingService>().SetSetting("DeleteLogsTask.Log.DeleteInterval.Months", 2);
            var old = Insert(new Log { ShortMessage = "old", CreatedOnUtc = DateTime.Today.AddMonths(-3) });
            var recent = Insert(new Log { ShortMessage = "recent", CreatedOnUtc = DateTime.Today.AddMonths(-1) });

            Run("DeleteLogsTask");

            Assert.Null(Table<Log>().GetById(old.Id));
            Assert.NotNull(Table<Log>().GetById(recent.Id));
        }

        [Fact]
        public void A_campaign_past_its_end_is_closed_and_a_running_one_is_not()
        {
            // Both campaigns started 30 days ago and are active; they differ only in their end,
            // one day ago or ten days ahead.
            CustomCampaign Campaign(string name, int endsInDays) => Insert(new CustomCampaign
            {
                Name = name, StartDate = DateTime.Today.AddDays(-30), EndDate = DateTime.Today.AddDays(endsInDays), Status = CampaignStatus.Activated,
                AllSpecialities = true, CreatedAt = DateTime.UtcNow, CreatedById = 1, LastEdittedAt = DateTime.UtcNow, LastEdittedById = 1
            });
            var ended = Campaign("Ended", -1);
            var running = Campaign("Running", 10);

            Run("CloseExpiredCustomCampaignsTask");

            Assert.Equal((CampaignStatus.Closed, CampaignStatus.Activated), (ended.Status, running.Status));
        }

        [Fact]
        public void An_unpaid_consultation_past_its_limit_is_cancelled_its_payment_expired_and_its_patient_told()
        {
            var settings = Resolve<ISettingService>();
            // Points the payment web service at the local server's WSDL and selects the wallet
            // payment method; the method is set back to "0" in the finally block.
            foreach (var (key, value) in new[]
            {
                ("UnpaidConsultations.DeleteDoctorAppoinments.Interval", "30"), ("payment.mobilpay.sandbox.username", "albelio"),
                ("payment.mobilpay.sandbox.password", "mobilpay-secret"), ("payment.mobilpay.signature", "ALB1-2345"),
                ("payment.mobilpay.sandbox.wsdl", OutsideServersUrl + "mobilpay/api/payment2/?wsdl"), ("storeinformationsettings.paymentmethod", "Wallet")
            })
                settings.SetSetting(key, value);
            var specialist = NewSpecialist("Wallet");
            var late = NewConsultation(specialist, NewCustomer("Late"), ConsultationStatus.NotPaid, DateTime.Today.AddDays(2), paid: false);
            // Backdating the creation by two hours puts this consultation past the interval, while
            // the other, created just now, stays within it.
            late.CreatedOnUtc = DateTime.UtcNow.AddHours(-2);
            Table<Consultation>().Update(late);
            // The second consultation is booked at 12:00, so its interval does not clash with the
            // first one's default 10:00.
            var recent = NewConsultation(specialist, NewCustomer("Recent"), ConsultationStatus.NotPaid, DateTime.Today.AddDays(2), paid: false, hour: 12);
            try
            {
                Run("UnpaidConsultationsDeleteDoctorAppointmentsTask");
            }
            finally
            {
                settings.SetSetting("storeinformationsettings.paymentmethod", "0");
            }

            // Cancelling also deactivates the appointment, which frees the specialist's booked
            // hour.
            Assert.Equal(((int)ConsultationStatus.CanceledBySystem, false), (late.ConsultationStatus, late.DoctorAppointment.Active));
            Assert.Equal(((int)ConsultationStatus.NotPaid, true), (recent.ConsultationStatus, recent.DoctorAppointment.Active));
            // The payment server records each request it receives; the orderId field carries the
            // cancelled consultation's id, which shows its payment was expired.
            Assert.Contains("\"orderId\":\"" + late.Id + "\"", new WebClient().DownloadString(OutsideServersUrl + "mobilpay/received"));
            Assert.Contains("was not paid in time", EmailsTo(late.Customer.Email).Single().Body);
        }

        /// <summary>
        /// A vital parameter a specialist set for a patient, measured every day from a day to another
        /// </summary>
        private static VitalParametersCustomCustomerMap NewVitalParameter(OnlineNutritionist specialist, Customer patient, string name, DateTime end, bool addedToEmail = true) =>
            Insert(new VitalParametersCustomCustomerMap
            {
                CustomerId = patient.Id, Name = name, Days = string.Join(",", Enum.GetNames(typeof(DayOfWeek))), StartMeasurement = DateTime.Today.AddDays(-10),
                EndMeasurement = end, State = true, AddedToEmail = addedToEmail, CreatedById = specialist.Id, LastEditedById = specialist.Id, LastEditedAt = DateTime.UtcNow
            });

        [Fact]
        public void A_specialist_gets_yesterdays_entries_of_the_vital_parameters_they_set()
        {
            var specialist = NewSpecialist("Vital");
            var patient = NewCustomer("Measured");
            var pressure = NewVitalParameter(specialist, patient, "Blood pressure", DateTime.Today.AddDays(10));
            // The entry is from yesterday at 08:00, within the day the daily mail reports on.
            var yesterday = DateTime.Today.AddDays(-1).AddHours(8);
            Insert(new CustomerVitalParameterEntry { CustomerId = patient.Id, VitalParametersCustomCustomerMapId = pressure.Id, MeasuredOnUtc = yesterday, CreatedOnUtc = yesterday });

            Run("SendVitalParameterNewValuesEmailTask");

            // The expected line is the patient's name, "entered:", an HTML line break, then the
            // parameter and the measurement time as dd/MM/yyyy HH:mm.
            Assert.Contains("Measured Test entered:<br />Blood pressure, " + yesterday.ToString("dd/MM/yyyy HH:mm"), EmailsTo(specialist.Customer.Email).Single().Body);
        }

        [Fact]
        public void A_patient_is_told_once_of_changed_vital_parameters()
        {
            var patient = NewCustomer("Changed");
            // AddedToEmail false marks the parameter as changed but not yet mailed to the patient.
            var changed = NewVitalParameter(NewSpecialist("Changer"), patient, "Weight", DateTime.Today.AddDays(10), addedToEmail: false);

            // The second run must not mail again, because the first run sets AddedToEmail; Single
            // checks this.
            Run("SendVitalSignsChangesTask");
            Run("SendVitalSignsChangesTask");

            Assert.True(changed.AddedToEmail);
            Assert.Equal("Your vital parameters were changed", EmailsTo(patient.Email).Single().Subject);
        }

        [Fact]
        public void Todays_vital_parameters_are_reminded_and_ended_ones_switched_off()
        {
            var specialist = NewSpecialist("Reminder");
            var patient = NewCustomer("Today");
            // Pulse is measured every day until ten days ahead, so it is due today.
            var today = NewVitalParameter(specialist, patient, "Pulse", DateTime.Today.AddDays(10));
            // Glucose ended yesterday, so the task switches it off instead of sending a reminder.
            var ended = NewVitalParameter(specialist, NewCustomer("Ended"), "Glucose", DateTime.Today.AddDays(-1));

            Run("SendReminderToCompleteVitalParametersTask");

            Assert.Equal((true, false), (today.State, ended.State));
            Assert.Equal("Today's vital parameters", EmailsTo(patient.Email).Single().Subject);
            Assert.Empty(EmailsTo(ended.Customer.Email));
        }

        [Fact]
        public void A_due_gift_card_by_quantity_is_activated_and_sent_and_one_by_value_once_its_order_is_paid()
        {
            // Each card gets a random coupon code and a unique recipient address, so its mail can
            // be found on its own.
            GiftCard Card(GiftCardType type, DateTime delivery, int? orderItemId = null) => Insert(new GiftCard
            {
                GiftCardType = type, Amount = 5, GiftCardCouponCode = Guid.NewGuid().ToString("N").Substring(0, 8), RecipientName = "Sari",
                RecipientEmail = "sari" + Guid.NewGuid().ToString("N").Substring(0, 6) + "@albelio.test", SenderEmail = "customer@albelio.local",
                DeliveryTime = delivery, PurchasedWithOrderItemId = orderItemId, CreatedOnUtc = DateTime.UtcNow
            });
            // Makes an order with the given payment status and one item; a by-value card points to
            // that item.
            OrderItem Bought(PaymentStatus status)
            {
                var order = Insert(new Order { OrderGuid = Guid.NewGuid(), StoreId = 1, CustomerId = 2, PaymentStatus = status, CreatedOnUtc = DateTime.UtcNow });
                return Insert(new OrderItem { OrderItemGuid = Guid.NewGuid(), OrderId = order.Id, ProductId = 2, Quantity = 1 });
            }
            var due = Card(GiftCardType.ByQuantity, DateTime.Today);
            var later = Card(GiftCardType.ByQuantity, DateTime.Today.AddDays(1));
            // By-value cards are due today, and only the one whose order is paid should be
            // activated.
            var paid = Card(GiftCardType.ByValue, DateTime.Today, Bought(PaymentStatus.Paid).Id);
            var unpaid = Card(GiftCardType.ByValue, DateTime.Today, Bought(PaymentStatus.Pending).Id);

            Run("SendGiftCard");

            Assert.Equal((true, true), (due.IsGiftCardActivated, due.IsRecipientNotified));
            Assert.Contains(due.GiftCardCouponCode, EmailsTo(due.RecipientEmail).Single().Body);
            // In order: the card due tomorrow, the paid by-value card, and the unpaid one.
            Assert.Equal(new[] { false, true, false }, new[] { later.IsGiftCardActivated, paid.IsGiftCardActivated, unpaid.IsGiftCardActivated });
        }

        [Fact]
        public void A_customer_whose_birthday_is_today_gets_one_bday_discount()
        {
            // Sets the voucher amount that the birthday discount should carry, checked as 50000
            // below.
            Resolve<ISettingService>().SetSetting("fenmetor.voucher.amount", "50000");
            var birthday = NewCustomer("Birthday");
            var other = NewCustomer("Other");
            var genericAttributes = Resolve<Albelio.Services.Common.IGenericAttributeService>();
            // The birth date is today's month and day in an earlier year, so the task sees a
            // birthday today.
            genericAttributes.SaveAttribute<DateTime?>(birthday, SystemCustomerAttributeNames.DateOfBirth, new DateTime(1990, DateTime.UtcNow.Month, DateTime.UtcNow.Day));
            // This customer's birthday is three days ahead, so no discount should be made.
            genericAttributes.SaveAttribute<DateTime?>(other, SystemCustomerAttributeNames.DateOfBirth, DateTime.UtcNow.AddDays(3).AddYears(-30).Date);

            // The task runs twice, and Single below proves the second run made no second discount.
            Run("SendBdayTreat");
            Run("SendBdayTreat");

            var discount = Table<Discount>().Table.Single(d => d.Name.Contains(birthday.Email));
            // The discount is a "BDAY-" coupon, for the configured amount, usable once.
            Assert.Equal((true, 50000m, 1), (discount.CouponCode.StartsWith("BDAY-"), discount.DiscountAmount, discount.LimitationTimes));
            Assert.Contains(discount.CouponCode, EmailsTo(birthday.Email).Single().Body);
            Assert.DoesNotContain(Table<Discount>().Table, d => d.Name.Contains(other.Email));
        }

        [Fact]
        public void The_subscribers_of_a_product_back_in_stock_are_told_and_the_others_wait()
        {
            var subscriber = NewCustomer("Subscriber");
            // The mug has 5 in stock; the cup keeps the default stock, so it stays out of stock.
            var inStock = Insert(new BackInStockSubscription { StoreId = 1, CustomerId = subscriber.Id, ProductId = Insert(new Product { Name = "Coffee mug", Published = true, StockQuantity = 5 }).Id });
            var outOfStock = Insert(new BackInStockSubscription { StoreId = 1, CustomerId = subscriber.Id, ProductId = Insert(new Product { Name = "Tea cup", Published = true }).Id });

            Run("NotifyMe");

            Assert.Equal("Coffee mug is back in stock", EmailsTo(subscriber.Email).Single().Subject);
            // The subscription is removed once its subscriber has been told, while the
            // out-of-stock one stays.
            Assert.Null(Table<BackInStockSubscription>().GetById(inStock.Id));
            Assert.NotNull(Table<BackInStockSubscription>().GetById(outOfStock.Id));
        }

        [Fact]
        public void RemoveBadOrder_and_GeneralCleanUp_run_and_leave_a_pending_bank_transfer_order_as_it_is()
        {
            // A five-day-old bank transfer order that is still pending, which both cleanup tasks
            // must leave untouched.
            var order = Insert(new Order
            {
                OrderGuid = Guid.NewGuid(), StoreId = 1, CustomerId = 2, OrderStatus = OrderStatus.Pending, PaymentStatus = PaymentStatus.Pending,
                PaymentMethodSystemName = "Payments.BankTransfer", CreatedOnUtc = DateTime.UtcNow.AddDays(-5)
            });

            // Success within the last minute shows each task ran in this test, not in an earlier
            // run.
            Assert.True(Run("RemoveBadOrder").LastSuccessUtc >= DateTime.UtcNow.AddMinutes(-1));
            Assert.True(Run("GeneralCleanUp").LastSuccessUtc >= DateTime.UtcNow.AddMinutes(-1));

            var row = Table<Order>().GetById(order.Id);
            Assert.Equal((OrderStatus.Pending, PaymentStatus.Pending, false), (row.OrderStatus, row.PaymentStatus, row.Deleted));
        }

        [Fact]
        public void The_shop_tasks_that_read_sql_server_stop_at_their_data_context_and_are_logged()
        {
            // Each of these tasks is expected to fail in the same way, and each failure is checked
            // on its own.
            foreach (var task in new[] { "CancelBadOrder", "PaymentReminder", "CancelInvalidVeritransPayments", "CheckMidtransSnapStatus", "UpdateCustomerRole" })
            {
                var row = Run(task);

                // The task name is the assertion's message, so a failure shows which task did not
                // fail as expected.
                Assert.True(row.LastSuccessUtc == null || row.LastSuccessUtc < row.LastStartUtc, task);
                //no App_Data/Settings.txt: the LINQ-to-SQL data context gets no connection string
                Assert.Contains(Table<Log>().Table, l => l.ShortMessage.StartsWith("Error while running the '" + task + "' schedule task.") && l.ShortMessage.Contains("fileOrServerOrConnection"));
            }
        }
    }
}
