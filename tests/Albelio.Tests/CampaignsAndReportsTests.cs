/*
 * Exercises campaigns and vouchers, activity reports, the dashboard's appointment charts and the
 * PDF template test over one set of rows. Prepare inserts those rows the first time any test reads
 * Prepared, and every test then shares them. Each helper call opens and disposes its own request
 * scope through Program.BeginRequest. Tests add their own campaigns, vouchers and consultations on
 * top of the shared rows. Their assertions either filter by names and emails carrying the world's
 * suffix or compare against a count read before the change.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using Albelio.Admin.Controllers;
using Albelio.Admin.Models.ActivityReports;
using Albelio.Admin.Models.CustomCampaign;
using Albelio.Core.Data;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.CustomCampaigns;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Questionnaire;
using Albelio.Services.Common;
using Albelio.Services.Customers;
using Albelio.Services.CustomCampaigns;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using Autofac;
using iTextSharp.text.pdf;
using OfficeOpenXml;
using Xunit;

namespace Albelio.Tests
{
    /// <summary>
    /// Campaigns and vouchers, activity reports, the dashboard's appointment charts and the PDF templates,
    /// over a specialist with two topics, two patients and their consultations prepared as rows
    /// </summary>
    public class CampaignsAndReportsTests
    {
        /// <summary>
        /// Ids and names of the shared rows. The topic names, emails and the Specialist text carry
        /// Suffix, so report filters by them pick out these rows.
        /// </summary>
        private class World
        {
            public string Suffix, Nutrition, Cardiology, Specialist, IonEmail, MariaEmail;
            public int Ion, Maria, Olga, NutritionTopic, CardiologyTopic, CardiologyCourse, SpecialistId;
            public int[] Consultations;
        }

        /// <summary>
        /// Lazy runs Prepare once, on the first read of Value, and every test in the class then
        /// gets the same World. Lazy's default mode lets only one thread run Prepare.
        /// </summary>
        private static readonly Lazy<World> Prepared = new Lazy<World>(Prepare);

        /// <summary>
        /// Runs one call inside a fresh request scope and disposes the scope before returning, so
        /// services and controllers resolved in it live only for that call. The returned value must
        /// not need the scope afterwards.
        /// </summary>
        private static T Get<T>(Func<ILifetimeScope, T> get)
        {
            using (var scope = Program.BeginRequest())
                return get(scope);
        }

        /// <summary>
        /// Posts a form, written as a query string and turned into form fields by
        /// SpecialistsTests.Form, to the named action of controller T.
        /// </summary>
        private static ActionResult Post<T>(string action, string form) where T : Controller =>
            Get(scope => Program.Post<T>(scope, action, SpecialistsTests.Form(form)));

        /// <summary>
        /// Reads a public property by reflection, which also reaches rows whose type the test does
        /// not name. A misspelt name makes GetProperty return null and the call throw
        /// NullReferenceException.
        /// </summary>
        private static object Field(object item, string name) => item.GetType().GetProperty(name).GetValue(item);

        /// <summary>
        /// Unwraps a grid action's JsonResult whose Data is a Kendo DataSourceResult and returns
        /// its page of rows. Any other result type throws InvalidCastException.
        /// </summary>
        private static object[] Rows(ActionResult result) => ((IEnumerable)((DataSourceResult)((JsonResult)result).Data).Data).Cast<object>().ToArray();

        /// <summary>
        /// Inserts through the entity's repository and returns the Id the insert gave it, which
        /// later rows use as their foreign keys.
        /// </summary>
        private static int Insert<T>(T entity) where T : Albelio.Core.BaseEntity =>
            Get(s => { s.Resolve<IRepository<T>>().Insert(entity); return entity.Id; });

        /// <summary>A consultation made now with the world's specialist, its appointment in the given days</summary>
        private static int Consultation(World world, int patient, int course, ConsultationStatus status, bool paid, decimal initialCost, decimal finalCost, int days) =>
            Insert(new Consultation
            {
                CustomerId = patient, OnlineNutritionistId = world.SpecialistId, ChosenDoctorConsultationTypeId = course, ConsultationStatus = (int)status,
                IsPaidByCustomer = paid, InitialCost = initialCost, FinalCost = finalCost, CreatedOnUtc = DateTime.UtcNow,
                DoctorAppointmentId = Insert(new DoctorAppointment { NutritionistId = world.SpecialistId, AppointmentDate = DateTime.Today.AddDays(days), Active = true, CreatedByPersonId = patient })
            });

        /// <summary>
        /// The consultations by index: 0 is Ion, nutrition, Finished, 100 to 90, today. 1 is Ion,
        /// cardiology, AdminCanceled, 200, tomorrow. 2 is Maria, nutrition, WaitingForResponse,
        /// 100, in 3 days. 3 is Maria, nutrition, ManuallyCancelledByAdmin, 100, in 2 days. 4 is
        /// Maria, cardiology, NotPaid, unpaid, 100, in 5 days. Each appointment row is inserted
        /// before its consultation, which points to it.
        /// </summary>
        private static World Prepare()
        {
            // Six hex digits of a new Guid, appended to every name and email made here.
            var world = new World { Suffix = Guid.NewGuid().ToString("N").Substring(0, 6) };
            // Inserts an active customer whose email is the lowercased first name plus the suffix
            // and returns its Id. The dummy 0 only gives Get a result to return.
            int Customer(string firstName)
            {
                var customer = new Customer { CustomerGuid = Guid.NewGuid(), Email = firstName.ToLower() + world.Suffix + "@albelio.test", FirstName = firstName, LastName = "Test", Active = true, CreatedOnUtc = DateTime.UtcNow };
                Get(s => { s.Resolve<ICustomerService>().InsertCustomer(customer); return 0; });
                return customer.Id;
            }
            (world.Ion, world.Maria, world.Olga) = (Customer("Ion"), Customer("Maria"), Customer("Olga"));
            (world.IonEmail, world.MariaEmail) = ("ion" + world.Suffix + "@albelio.test", "maria" + world.Suffix + "@albelio.test");
            // Dana is inserted as a customer first because the specialist row refers to her
            // through CustomerId.
            world.SpecialistId = Insert(new OnlineNutritionist { CustomerId = Customer("Dana"), FirstName = "Dana", LastName = "Doc", Active = true, CreatedOnUtc = DateTime.UtcNow });
            // The text the specialists report test posts as its OnlineNutritionist filter: full
            // name, a slash, then the email.
            world.Specialist = "Dana Doc / dana" + world.Suffix + "@albelio.test";
            // Builds the chain topic, then a mapping of the topic to the specialist, then a
            // treatment course of cost 100 on that mapping, each insert needing the previous Id.
            // Returns the course's Id, which consultations take as ChosenDoctorConsultationTypeId.
            int Course(string topicName, out int topicId)
            {
                topicId = Insert(new OnlineNutritionistTopic { Name = topicName, CreatedOnUtc = DateTime.UtcNow });
                var mapping = Insert(new OnlineNutritionistTopicMapping { OnlineNutritionistId = world.SpecialistId, OnlineNutritionistTopicId = topicId, Enabled = true, CreatedOnUtc = DateTime.UtcNow });
                return Insert(new OnlineNutritionistTreatmentCourse { OnlineNutritionistTopicMappingId = mapping, Title = "Visit", Cost = 100, Active = true });
            }
            // The assignment inside the call stores the topic name on the world and passes the
            // same text to Course.
            var nutrition = Course(world.Nutrition = "Nutrition" + world.Suffix, out world.NutritionTopic);
            world.CardiologyCourse = Course(world.Cardiology = "Cardiology" + world.Suffix, out world.CardiologyTopic);
            world.Consultations = new[]
            {
                Consultation(world, world.Ion, nutrition, ConsultationStatus.Finished, true, 100, 90, 0),
                Consultation(world, world.Ion, world.CardiologyCourse, ConsultationStatus.AdminCanceled, true, 200, 200, 1),
                Consultation(world, world.Maria, nutrition, ConsultationStatus.WaitingForResponse, true, 100, 100, 3),
                Consultation(world, world.Maria, nutrition, ConsultationStatus.ManuallyCancelledByAdmin, true, 100, 100, 2),
                Consultation(world, world.Maria, world.CardiologyCourse, ConsultationStatus.NotPaid, false, 100, 100, 5)
            };
            return world;
        }

        /// <summary>A campaign of today and the next 30 days for the two topics; its id</summary>
        private static int CreateCampaign(World world, string name, string dates = null)
        {
            // Without dates the campaign runs from today to 30 days on, which the first test
            // expects to be listed as Upcoming and within its validity period.
            dates = dates ?? $"StartDate={DateTime.Today:yyyy-MM-dd}&EndDate={DateTime.Today.AddDays(30):yyyy-MM-dd}";
            // Both topics are checked, with percentage discounts of 10 and 20. save-continue names
            // the pressed button, and the new id is read from the redirect that follows a
            // successful save.
            var result = Post<CustomCampaignController>("CreateCustomCampaign", $"Id=0&Name={name}&{dates}&UnlimitedTimesPerUser=true&AllSpecialities=false" +
                $"&DiscountTypeForTopics=Procentual&SelectedDoctorsOnly=false&OnlineNutritionistTopics[0].Id={world.NutritionTopic}&OnlineNutritionistTopics[0].Checked=true" +
                $"&OnlineNutritionistTopics[0].Discount=10&OnlineNutritionistTopics[1].Id={world.CardiologyTopic}&OnlineNutritionistTopics[1].Checked=true" +
                "&OnlineNutritionistTopics[1].Discount=20&save-continue=save-continue");
            // Any result other than a redirect gives 0 instead of throwing, so a failed creation
            // shows up in later assertions. The refused campaign in the first test, for instance,
            // gets a ViewResult.
            return result is RedirectToRouteResult redirect ? Convert.ToInt32(redirect.RouteValues["id"]) : 0;
        }

        /// <summary>
        /// Calls the action directly with a model rather than a posted form. A personalized code
        /// sets Method to Personalized, and no code sets it to Automatic.
        /// </summary>
        private static ActionResult GenerateVouchers(int campaignId, int volume, string personalizedCode = null) =>
            Get(s => Program.Controller<CustomCampaignController>(s).GenerateVouchers(new GenerateVouchersModel
            {
                CampaignId = campaignId, Volume = volume, PersonalizedCode = personalizedCode,
                Method = personalizedCode == null ? GenerateVouchersMethod.Automatic : GenerateVouchersMethod.Personalized
            }));

        /// <summary>
        /// The campaign's voucher codes in the order the service returns them, which the tests
        /// compare as ordered sequences.
        /// </summary>
        private static string[] Codes(int campaignId) =>
            Get(s => s.Resolve<ICustomCampaignVoucherService>().GetCustomCampaignVouchersByCampaignId(campaignId).Select(v => v.VoucherGeneratedCode).ToArray());

        [Fact]
        public void A_campaign_is_created_with_two_topics_listed_activated_and_refused_when_it_ends_before_it_starts()
        {
            var world = Prepared.Value;
            var name = "Spring" + world.Suffix;

            var id = CreateCampaign(world, name);

            var topics = Get(s => s.Resolve<ICustomCampaignOnlineNutritionistTopicService>().GetAllCustomCampaignOnlineNutritionistTopic(id));
            // The two topic rows are expected in the order they were posted, each with its own
            // discount.
            Assert.Equal(new[] { (world.NutritionTopic, 10m), (world.CardiologyTopic, 20m) }, topics.Select(t => (t.OnlineNutritionistTopicId, t.Discount)));
            // The name is searched lowercased, so the list must compare names case-insensitively
            // to find the campaign. Single also fails if more than one campaign matches.
            var listed = Rows(Post<CustomCampaignController>("CustomCampaignList", "Page=1&PageSize=10&Name=" + name.ToLower())).Single();
            // A campaign starting today is expected to be Upcoming until it is activated, yet
            // already within its validity period.
            Assert.Equal((id, CampaignStatus.Upcoming, true), ((int)Field(listed, "Id"), (CampaignStatus)Field(listed, "IsActive"), (bool)Field(listed, "IsWithinValidityPeriod")));
            Get(s =>
            {
                var controller = Program.Controller<CustomCampaignController>(s);
                controller.Url = new UrlHelper(controller.ControllerContext.RequestContext);
                return controller.ChangeCampaignStatus(id, true);
            });
            Assert.Equal(CampaignStatus.Active, Get(s => s.Resolve<ICustomCampaignService>().GetCustomCampaignById(id).Status));
            Assert.Equal(new[] { name }, Get(s => s.Resolve<ICustomCampaignService>().GetCustomCampaignsByName(name)));

            // Start five days ahead and end two days ahead: the action shows the form again with
            // an error notification in TempData and stores nothing.
            var refused = (ViewResult)Get(s => Program.Post<CustomCampaignController>(s, "CreateCustomCampaign", SpecialistsTests.Form(
                $"Id=0&Name=Late{world.Suffix}&StartDate={DateTime.Today.AddDays(5):yyyy-MM-dd}&EndDate={DateTime.Today.AddDays(2):yyyy-MM-dd}&UnlimitedTimesPerUser=true&AllSpecialities=true&ProcentualDiscount=5&save=save")));

            Assert.Equal(new[] { "error: The start date cannot be after the end date." }, refused.TempData[BaseController.NotificationsKey]);
            Assert.Empty(Get(s => s.Resolve<ICustomCampaignService>().GetCustomCampaignsByName("Late" + world.Suffix)));
        }

        [Fact]
        public void Five_vouchers_are_generated_listed_and_exported_once()
        {
            var id = CreateCampaign(Prepared.Value, "Summer" + Prepared.Value.Suffix);

            Assert.IsType<RedirectToRouteResult>(GenerateVouchers(id, 5));

            var codes = Codes(id);
            Assert.Equal(5, codes.Distinct().Count());
            // Automatic codes are expected as four letters, a dash and a four-digit counter from
            // 0001 to 0005.
            Assert.All(codes, code => Assert.Matches("^[a-zA-Z]{4}-000[1-5]$", code));
            Assert.Equal(5, ((DataSourceResult)((JsonResult)Post<CustomCampaignController>("CustomCampaignVouchersListSearch", $"campaignId={id}&Page=1&PageSize=10")).Data).Total);
            // The export's first worksheet is compared from row 2, column 2, one code per row in
            // the same order as Codes; row 1 is not compared.
            var file = (FileContentResult)Get(s => Program.OutsideRequest(() => Program.Controller<CustomCampaignController>(s).ExportAllVochersForCampaign(id)));
            using (var package = new ExcelPackage(new MemoryStream(file.FileContents)))
                Assert.Equal(codes, Enumerable.Range(2, 5).Select(row => package.Workbook.Worksheets[1].Cells[row, 2].Text));
            // A second request for five more is expected to leave the count at five.
            GenerateVouchers(id, 5);
            Assert.Equal(5, Codes(id).Length);
        }

        [Fact]
        public void Personalized_codes_continue_after_another_campaigns_range_and_a_code_in_use_is_refused()
        {
            var world = Prepared.Value;
            var first = CreateCampaign(world, "Codes1" + world.Suffix);
            var second = CreateCampaign(world, "Codes2" + world.Suffix);
            var third = CreateCampaign(world, "Codes3" + world.Suffix);
            // A five-character prefix, K followed by four characters of the suffix, so the three
            // campaigns draw on a prefix no earlier run has used.
            var code = "K" + world.Suffix.Substring(0, 4);

            GenerateVouchers(first, 3, code);
            // The second campaign's counter is expected to continue after the first's three codes,
            // at 0004, rather than restart at 0001.
            GenerateVouchers(second, 2, code);
            // A code the first campaign already holds is refused: the action redirects back to
            // GenerateVouchers and the third campaign gets no codes.
            var refused = (RedirectToRouteResult)GenerateVouchers(third, 1, code + "-0002");

            Assert.Equal(new[] { code + "-0001", code + "-0002", code + "-0003" }, Codes(first));
            Assert.Equal(new[] { code + "-0004", code + "-0005" }, Codes(second));
            Assert.Empty(Codes(third));
            Assert.Equal("GenerateVouchers", refused.RouteValues["action"]);
        }

        [Fact]
        public void The_campaign_reports_count_the_valid_and_cancelled_uses_of_its_vouchers_and_export()
        {
            var world = Prepared.Value;
            var name = "Autumn" + world.Suffix;
            var id = CreateCampaign(world, name);
            GenerateVouchers(id, 2);
            var vouchers = Get(s => s.Resolve<ICustomCampaignVoucherService>().GetCustomCampaignVouchersByCampaignId(id)).Select(v => v.Id).ToArray();
            // Voucher 0 used on consultation 0 (Ion, Finished, 100 to 90) with an active link is
            // the valid use. Voucher 1 on consultation 3 (Maria, cancelled) with LinkActive false
            // is the cancelled one.
            Insert(new CustomCampaignVoucherUsageHistory { CustomCampaignVoucherId = vouchers[0], ConsultationId = world.Consultations[0], LinkActive = true });
            Insert(new CustomCampaignVoucherUsageHistory { CustomCampaignVoucherId = vouchers[1], ConsultationId = world.Consultations[3], LinkActive = false });
            var criteria = "Id=0&Name=" + name;

            Assert.IsType<ViewResult>(Post<CustomCampaignController>("GenerateCustomCampaignReports", criteria + "&ReportType=CampaignsReport"));
            var today = Rows(Post<CustomCampaignController>("GetCustomCampaignsReport", criteria + "&Page=1&PageSize=10")).First();
            // One valid and one cancelled use and one valid user. For the valid use, 100 initial,
            // 90 final and 100 - 90 = 10 discount.
            Assert.Equal(new object[] { 1, 1, 1, 100m, 90m, 10m }, new[] { "ValidNumberOfUsages", "CancelledNumberOfUsages", "ValidNumberOfUsers", "ValidUsagesInitialCost", "ValidUsagesFinalCost", "ValidUsagesDiscount" }.Select(f => Field(today, f)));
            var users = Rows(Post<CustomCampaignController>("GetCustomCampaignsUsersReport", criteria + "&Page=1&PageSize=10")).Cast<CustomCampaignUsersReportModel>();
            // Ion's row shows the 10 percent by which his consultation went from 100 to 90;
            // Maria's cancelled use shows 0.
            Assert.Equal(new[] { (world.IonEmail, "Finished", 10m), (world.MariaEmail, "ManuallyCancelledByAdmin", 0m) }, users.Select(u => (u.UserEmail, u.ConsultationStatus, u.DiscountPercentage)));

            var workbook = Get(s => ((FileContentResult)Program.OutsideRequest(() =>
                Program.Controller<CustomCampaignController>(s).ExportReportForCampaigns(new GenerateCustomCampaignReportsModel { Name = name }))).FileContents);
            using (var package = new ExcelPackage(new MemoryStream(workbook)))
                Assert.Equal(new[] { name, "1", "1" }, new[] { "A2", "E2", "F2" }.Select(cell => package.Workbook.Worksheets["Campaigns_Report"].Cells[cell].Text));
        }

        [Fact]
        public void The_activity_reports_count_the_consultations_by_patient_topic_and_specialist_and_export()
        {
            // Only nutrition counts, or rows filtered by Ion's or Maria's email, are asserted. The
            // dashboard test adds Olga's cardiology consultations to the shared world, so these
            // expectations hold whichever test runs first.
            var world = Prepared.Value;
            (string, string, int, decimal)[] Patients(string form) => Rows(Post<ActivityReportsController>("GetPatientsReport", "Page=1&PageSize=10&" + form))
                .Select(r => ((string)Field(r, "FullName"), (string)Field(r, "OnlineNutritionistTopic"), (int)Field(r, "AppointmentsNo"), (decimal)Field(r, "AppointmentsFinalCost"))).ToArray();

            // Ion has one row per topic: the finished nutrition consultation at its final 90 and
            // the cancelled cardiology one at 200.
            Assert.Equal(new[] { ($"Ion Test ({world.IonEmail})", world.Nutrition, 1, 90m), ($"Ion Test ({world.IonEmail})", world.Cardiology, 1, 200m) }, Patients("Email=" + world.IonEmail));
            // The Cancelled filter keeps only Ion's AdminCanceled cardiology consultation.
            Assert.Equal(new[] { ($"Ion Test ({world.IonEmail})", world.Cardiology, 1, 200m) }, Patients($"Email={world.IonEmail}&ConsultationStatusId={(int)ConsultationStatusForReport.Cancelled}"));
            // Maria's only unpaid consultation is the cardiology one, index 4, at 100.
            Assert.Equal(new[] { ($"Maria Test ({world.MariaEmail})", world.Cardiology, 1, 100m) }, Patients($"Email={world.MariaEmail}&ConsultationStatusId={(int)ConsultationStatusForReport.Unpaid}"));
            var topic = Rows(Post<ActivityReportsController>("GetTopicsReport", "Page=1&PageSize=10&TopicsReportOnlineNutritionistTopics=" + world.Nutrition)).Single();
            // Nutrition holds consultations 0, 2 and 3: three appointments, 90 + 100 + 100 = 290,
            // and two patients, Ion and Maria.
            Assert.Equal(new object[] { 3, 290m, 2 }, new[] { "AppointmentsNo", "AppointmentsTotalCost", "UniquePatients" }.Select(f => Field(topic, f)));
            var specialist = Rows(Post<ActivityReportsController>("GetSpecialistsReport", $"Page=1&PageSize=10&OnlineNutritionist={world.Specialist}&TopicForOnlineNutritionist={world.Nutrition}")).Single();
            // Of the three nutrition consultations only the waiting one in three days is expected
            // as future, at 100. Today's finished one and the cancelled one are not, though all
            // three count in the total.
            Assert.Equal(new object[] { 1, 100m, 3 }, new[] { "FutureAppointmentsNo", "FutureAppointmentsFinalCost", "TotalAppointmentsNo" }.Select(f => Field(specialist, f)));
            //a topic alone narrows the specialists' report, a specialist alone the topics' report
            var cardiology = Rows(Post<ActivityReportsController>("GetSpecialistsReport", "Page=1&PageSize=10&TopicForOnlineNutritionist=" + world.Cardiology));
            Assert.Equal(new[] { world.Cardiology }, cardiology.Select(r => (string)Field(r, "SpecialistTopicName")));
            Assert.Empty(Rows(Post<ActivityReportsController>("GetTopicsReport", "Page=1&PageSize=10&Doctors=nobody@albelio.test")));

            // The patients export writes the workbook to the response instead of returning a file,
            // so its bytes are taken from the response's output stream after the call.
            var workbook = Get(s =>
            {
                var controller = Program.Controller<ActivityReportsController>(s);
                Program.OutsideRequest(() => { controller.ExportReportForPatients(new PatientsReportModel { Email = world.IonEmail }); return 0; });
                return ((MemoryStream)controller.Response.OutputStream).ToArray();
            });
            using (var package = new ExcelPackage(new MemoryStream(workbook)))
                Assert.Equal(new[] { world.Nutrition, world.Cardiology, "2", "290" }, new[] { "C2", "C3", "F2", "G2" }.Select(cell => package.Workbook.Worksheets["Patients_Report"].Cells[cell].Text));
        }

        [Fact]
        public void The_dashboard_charts_count_the_consultations_made_finished_today_and_confirmed_for_tomorrow()
        {
            var world = Prepared.Value;
            // Reads a chart's points for the given period, always by quantity, as integers parsed
            // from their Value text.
            int[] Values(Func<AppointmentsController, string, string, ActionResult> load, string period) =>
                ((IEnumerable)((JsonResult)Get(s => load(Program.Controller<AppointmentsController>(s), period, "quantity"))).Data).Cast<object>()
                .Select(line => int.Parse((string)Field(line, "Value"))).ToArray();
            // Counts are read before adding consultations, so the test checks only the increase
            // whatever rows already exist. The last point of week is taken as today and the first
            // point of next-seven as tomorrow.
            var made = Values((c, p, t) => c.LoadAppointmentStatistics(p, t), "week").Last();
            var finished = Values((c, p, t) => c.LoadFinishedConsultationsStatistics(p, t), "week").Last();
            var future = Values((c, p, t) => c.LoadFutureConsultationsStatistics(p, t), "next-seven").First();

            // Both consultations are created now, hence made + 2. Only the first is Finished with
            // today's appointment, and only the second is Confirmed for tomorrow.
            Consultation(world, world.Olga, world.CardiologyCourse, ConsultationStatus.Finished, true, 100, 100, 0);
            Consultation(world, world.Olga, world.CardiologyCourse, ConsultationStatus.Confirmed, true, 100, 100, 1);

            Assert.Equal(made + 2, Values((c, p, t) => c.LoadAppointmentStatistics(p, t), "week").Last());
            Assert.Equal(finished + 1, Values((c, p, t) => c.LoadFinishedConsultationsStatistics(p, t), "week").Last());
            Assert.Equal(future + 1, Values((c, p, t) => c.LoadFutureConsultationsStatistics(p, t), "next-seven").First());
        }

        [Fact]
        public void The_medical_report_template_is_edited_and_test_rendered_to_a_pdf_with_the_edited_text()
        {
            var world = Prepared.Value;
            // The template is looked up by name, so it must already exist in the database.
            var template = Get(s => s.Resolve<IDocumentPdfTemplateService>().GetDocumentPdfTemplateByName("MedicalReport.Template").Id);
            var questionnaire = Insert(new QuestionnaireHeader { QuestionnaireName = "Anamnesis", Description = "Habits", IsActive = true });

            Assert.IsType<RedirectToRouteResult>(Post<DocumentPdfTemplateController>("Edit",
                $"Id={template}&Name=MedicalReport.Template&Header=Clinic&Body=Edited report of %Patient.FullName%&Footer=Bye&Locales[0].LanguageId=1&save=save"));
            // preview-test names the pressed button. The test render uses consultation 0, whose
            // patient is Ion Test.
            var test = (RedirectToRouteResult)Post<DocumentPdfTemplateController>("TestTemplate",
                $"Id={template}&LanguageId=0&ConsultationId={world.Consultations[0]}&QuestionnaireTemplateId={questionnaire}&preview-test=preview-test");

            Assert.Equal("OpenFileInNewTab", test.RouteValues["action"]);
            // The rendered file is fetched back through the download id in the redirect's route
            // values.
            var pdf = (FileContentResult)Get(s => Program.Controller<CustomerController>(s).OpenFileInNewTab("", (Guid)test.RouteValues["downloadId"], "report"));
            Assert.Equal("application/pdf", pdf.ContentType);
            // The first page's content stream, read as ASCII. PDF text operators hold literal
            // strings in parentheses, hence the brackets in the expected texts.
            var page = Encoding.ASCII.GetString(new PdfReader(pdf.FileContents).GetPageContent(1));
            Assert.Contains("(Edited report of Ion Test)", page);
            Assert.Contains("(Clinic)", page);
        }
    }
}
