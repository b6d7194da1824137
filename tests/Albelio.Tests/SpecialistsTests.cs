/*
 * Runs the specialists' admin controller through helpers that each open a fresh request scope.
 * Form turns a query-like string into form fields, Post sends it to a named action, Get runs a
 * service or repository call, and Grid reads a grid action's DataSourceResult. CreateSpecialist,
 * Topic, AssignTopic and AddCourse build on each other: a course needs a topic mapping, and a
 * mapping needs a specialist and a topic. Each test creates its own data, appending the
 * specialist's id to topic names so name lookups stay unique. Results are checked through the
 * services and repositories, not only the controller's answer.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;
using Albelio.Admin.Controllers;
using Albelio.Admin.Models.OnlineNutritionists;
using Albelio.Core.Data;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Doctor;
using Albelio.Core.Domain.Messages;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Core.Domain.Seo;
using Albelio.Services.Common;
using Albelio.Services.Customers;
using Albelio.Services.Doctors;
using Albelio.Services.OnlineNutritionists;
using Albelio.Stubs.Messages;
using Albelio.Web.Framework.Kendoui;
using Autofac;
using OfficeOpenXml;
using Xunit;

namespace Albelio.Tests
{
    /// <summary>
    /// The specialists' admin pages: each form posted as MVC posts it (model binding and validation included)
    /// </summary>
    public class SpecialistsTests
    {
        /// <summary>
        /// Splits on '&amp;', dropping empty pieces, and each piece at its first '=', with no URL
        /// decoding: "a=1&amp;b=x=y" gives a "1" and b "x=y". A repeated key keeps every value,
        /// which is how a list such as the session type ids is posted; a piece with no '=' makes
        /// Substring throw.
        /// </summary>
        internal static NameValueCollection Form(string pairs)
        {
            var form = new NameValueCollection();
            foreach (var pair in pairs.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                form.Add(pair.Substring(0, pair.IndexOf('=')), pair.Substring(pair.IndexOf('=') + 1));
            return form;
        }

        /// <summary>
        /// Each post runs in a request scope of its own; id goes to actions that take an entity id,
        /// files to the upload action.
        /// </summary>
        private static ActionResult Post(string action, string form, object id = null, params System.Web.HttpPostedFileBase[] files)
        {
            using (var scope = Program.BeginRequest())
                return Program.Post<OnlineNutritionistController>(scope, action, Form(form), id, files);
        }

        /// <summary>
        /// Used for the Excel exports, which are posted through Program.OutsideRequest.
        /// </summary>
        private static ActionResult PostOutsideRequest(string action, string form)
        {
            using (var scope = Program.BeginRequest())
                return Program.OutsideRequest(() => Program.Post<OnlineNutritionistController>(scope, action, Form(form)));
        }

        /// <summary>
        /// Runs one lookup or write in a scope of its own; callers with nothing to return give back
        /// 0 to fit the Func.
        /// </summary>
        private static T Get<T>(Func<ILifetimeScope, T> get)
        {
            using (var scope = Program.BeginRequest())
                return get(scope);
        }

        /// <summary>
        /// Grid actions answer with JSON whose Data is a DataSourceResult; the default form asks
        /// for page 1 with up to 100 rows.
        /// </summary>
        private static DataSourceResult Grid(string action, string form = "Page=1&PageSize=100") =>
            (DataSourceResult)((JsonResult)Post(action, form)).Data;

        /// <summary>
        /// Shared fields of the specialist form. It must start with "Id=0", because the edit test
        /// cuts off those four characters and puts the real id in front; session types 1 and 3 are
        /// both selected by repeating the key.
        /// </summary>
        private const string Details = "Id=0&Experience=4&PictureId=0&SignaturePictureId=0&CompanyId=0&CountyID=0&CountryID=1&OneOffConsultationDuration=30" +
            "&Locales[0].LanguageId=1&Address=1 Main St&City=Cluj&SelectedOnlineNutritionistSessionTypeIds=1&SelectedOnlineNutritionistSessionTypeIds=3" +
            "&SelectedLanguagesIds=1&Phone=0721111111&About=Heart doctor";

        /// <summary>A new customer made a specialist from the create page; the specialist's id</summary>
        private static int CreateSpecialist(string firstName, string lastName = "Test")
        {
            // The lower-cased first name plus six hex digits of a new Guid keeps the email unique
            // across calls.
            var email = firstName.ToLower() + Guid.NewGuid().ToString("N").Substring(0, 6) + "@albelio.test";
            var customer = new Customer { CustomerGuid = Guid.NewGuid(), Email = email, Active = true, CreatedOnUtc = DateTime.UtcNow };
            // The customer is inserted first, in its own scope, so its Id is known for the form
            // and for the lookup after the post.
            Get(s => { s.Resolve<ICustomerService>().InsertCustomer(customer); return 0; });
            var result = Post("CreateOnlineNutritionist", Details + $"&CustomerId={customer.Id}&FirstName={firstName}&LastName={lastName}&CustomerEmail={email}&save=save");
            // A redirect means the create was accepted; a form that fails validation comes back as
            // a ViewResult instead, as the first test shows.
            Assert.IsType<RedirectToRouteResult>(result);
            return Get(s => s.Resolve<IOnlineNutritionistService>().GetOnlineNutritionistByCustomerId(customer.Id).Id);
        }

        private static int AssignTopic(int specialistId, string topicName)
        {
            // Single throws if two topics share the name, which is why callers append the
            // specialist's id to topic names.
            var topicId = Get(s => s.Resolve<IOnlineNutritionistService>().GetOnlineNutritionistTopics(false).Single(t => t.Name == topicName).Id);
            Post("AddTopicToNutritionistDetails", $"NutritionistId={specialistId}&TopicId={topicId}&Marked=false");
            // Returns the mapping id, not the topic id, because the course and topic-item posts
            // are keyed on the mapping.
            return Get(s => s.Resolve<IOnlineNutritionistService>().GetOnlineNutritionistTopicMappingsByNutritionistId(specialistId).Single(m => m.OnlineNutritionistTopicId == topicId).Id);
        }

        /// <summary>
        /// Returns the name so the call can feed AssignTopic directly; callers offset the order by
        /// the specialist id, e.g. id 12 gives "Dermatology12" at order 112.
        /// </summary>
        private static string Topic(string name, int order)
        {
            Post("CreateOnlineNutritionistTopic", $"Id=0&Name={name}&Details=d&DisplayOrder={order}&PictureId=0&save=save");
            return name;
        }

        /// <summary>
        /// Every course is posted with session type 3, duration 30 and cost 100; the JsonResult's
        /// Data carries a "result" flag or a "message".
        /// </summary>
        private static JsonResult AddCourse(int specialistId, int mappingId, string title, int type, int order) =>
            (JsonResult)Post("DoctorApplicationTreatmentCourseAdd", $"OnlineNutritionistId={specialistId}&Title={title}&Description=&OnlineNutritionistTopicMappingId={mappingId}" +
                $"&MedicalServiceTypeId={type}&Duration=30&Cost=100&DisplayOrder={order}&SelectedMedicalServiceSessionTypeIds=3&Active=true");

        [Fact]
        public void A_form_with_a_required_field_left_empty_comes_back_with_the_validators_message_and_saves_nothing()
        {
            // Row total before the failed post, to show afterwards that nothing was saved.
            var titles = Grid("ProfessionalTitlesGrid").Total;

            var result = (ViewResult)Post("CreateProfessionalTitle", "Id=0&Title=&Active=true&save=save");

            // The empty Title comes back as exactly one ModelState message on that field.
            Assert.Equal(new[] { "The field is required." }, result.ViewData.ModelState["Title"].Errors.Select(e => e.ErrorMessage));
            Assert.Equal(titles, Grid("ProfessionalTitlesGrid").Total);
            // The specialist form is checked the same way, with only the first name left empty.
            var created = (ViewResult)Post("CreateOnlineNutritionist", Details + "&CustomerId=2&FirstName=&LastName=X&CustomerEmail=customer@albelio.local&save=save");
            Assert.Contains("The first name is required.", created.ViewData.ModelState["FirstName"].Errors.Select(e => e.ErrorMessage));
        }

        [Fact]
        public void Specialists_are_searched_and_exported_to_excel_all_or_the_selected()
        {
            var first = CreateSpecialist("Xenia");
            var second = CreateSpecialist("Yorick", "Stan-Popa");

            // Filtering by first name returns only the specialist just created with that name.
            var found = Grid("NutritionistsList", "Page=1&PageSize=10&CustomerFirstName=Xenia").Data.Cast<OnlineNutritionistModel>();
            Assert.Equal(new[] { first }, found.Select(s => s.Id));
            // The lower-case fragment "stan" finds "Stan-Popa", so the last-name filter matches
            // part of the name and ignores case.
            Assert.Equal(new[] { second }, Grid("NutritionistsList", "Page=1&PageSize=10&CustomerLastName=stan").Data.Cast<OnlineNutritionistModel>().Select(s => s.Id));

            // Opens the downloaded workbook and reads column 2 of the sheet at index 1 from row 2
            // to the last used row; for End.Row 4, Range(2, 3) yields rows 2, 3 and 4.
            string[] Names(ActionResult result)
            {
                var file = Assert.IsType<FileContentResult>(result);
                Assert.Equal("specialists.xlsx", file.FileDownloadName);
                using (var package = new ExcelPackage(new MemoryStream(file.FileContents)))
                {
                    var sheet = package.Workbook.Worksheets[1];
                    return Enumerable.Range(2, sheet.Dimension.End.Row - 1).Select(r => sheet.Cells[r, 2].Text).ToArray();
                }
            }
            // Assert.Subset takes the larger set first, so both new first names must be among the
            // exported rows, which may hold other specialists too.
            Assert.Subset(Names(PostOutsideRequest("List", "CountryId=0&Active=0&exportspecialistsexcel-all=all")).ToHashSet(), new[] { "Xenia", "Yorick" }.ToHashSet());
            // Exporting only the selected id gives just that specialist's row.
            Assert.Equal(new[] { "Xenia" }, Names(PostOutsideRequest("ExportSpecialistsExcelSelected", "selectedIds=" + first)));

            //the list opened with the first session type and topic has them selected
            Topic("Endocrinology", 0);
            // Calls the list action directly with topic and session ids as strings and returns its
            // view model.
            OnlineNutritionistListModel Opened(List<string> topicIds, List<string> sessionIds) =>
                (OnlineNutritionistListModel)((ViewResult)Get(s => Program.Controller<OnlineNutritionistController>(s).List(topicIds, sessionIds))).Model;
            // Opened with nothing selected, it supplies the option values; the topic created above
            // makes sure a second topic option exists at index 1.
            var all = Opened(null, null);
            var selected = Opened(new List<string> { all.AvailableTopics[1].Value }, new List<string> { all.AvailableSessions[1].Value });
            // Only the option passed in comes back Selected; the one before it does not.
            Assert.Equal(new[] { false, true }, new[] { selected.AvailableTopics[0].Selected, selected.AvailableTopics[1].Selected });
            Assert.Equal(new[] { false, true }, new[] { selected.AvailableSessions[0].Selected, selected.AvailableSessions[1].Selected });
        }

        [Fact]
        public void A_specialist_is_edited_and_deactivating_it_cancels_its_future_consultations()
        {
            var id = CreateSpecialist("Zoe");
            Post("CreateLocation", "Id=0&Name=West clinic&Address=4 West St&Enabled=true&save=save");
            // Last rather than Single, so an earlier location with the same name doesn't fail the
            // lookup.
            var location = Grid("LocationsGrid").Data.Cast<LocationModel>().Last(l => l.Name == "West clinic").Id;
            var mapping = AssignTopic(id, Topic("Dermatology" + id, 100 + id));
            // The anonymous Data is read through a RouteValueDictionary to get its "result" flag.
            Assert.True((bool)new RouteValueDictionary(AddCourse(id, mapping, "Consultation", 1, 1).Data)["result"]);
            var customerId = Get(s => s.Resolve<IOnlineNutritionistService>().GetOnlineNutritionistById(id).CustomerId);
            // The edit form is Details with the real id in place of "Id=0", session type 1 dropped
            // so only 3 stays, another picture id and the name in mixed case; for id 17 it begins
            // "Id=17&Experience=4".
            var edit = ("Id=" + id + Details.Substring(4)).Replace("&SelectedOnlineNutritionistSessionTypeIds=1", "").Replace("&PictureId=0", "&PictureId=5") +
                $"&CustomerId={customerId}&FirstName=zoe&LastName=STONE&CustomerEmail=zoe{id}@albelio.test&SelectedLocationsIds={location}" +
                "&FriendlySystemName=dr-zoe&MedicalAssistant.FirstName=Ion&MedicalAssistant.LastName=Pop&MedicalAssistant.Email=ion@albelio.test&MedicalAssistant.Phone=0744&save=save";

            Post("EditOnlineNutritionist", edit + "&Active=true", id);

            var specialist = Get(s => s.Resolve<IOnlineNutritionistService>().GetOnlineNutritionistById(id));
            // The posted "zoe" and "STONE" are stored capitalised.
            Assert.Equal("Zoe Stone", specialist.FullName);
            Assert.True(specialist.Active);
            Assert.Equal(new[] { 3 }, specialist.OnlineNutritionistSessionMappings.Select(m => m.OnlineNutritionistSessionTypeId));
            Assert.Equal(new[] { location }, specialist.OnlineNutritionistLocationMapping.Select(l => l.LocationId));
            // The posted FriendlySystemName becomes the specialist's URL slug.
            Assert.Equal("dr-zoe", Get(s => s.Resolve<IRepository<UrlRecord>>().Table.Single(u => u.EntityId == id && u.EntityName == "OnlineNutritionist").Slug));
            Assert.Equal("Ion", Get(s => s.Resolve<Albelio.Services.MedicalAssistants.IMedicalAssistantService>().GetMedicalAssistantByOnlineNutritionistId(id).FirstName));

            // A pending, paid consultation a week ahead, booked on the course just added, is what
            // the deactivation must cancel.
            var consultation = new Consultation
            {
                CustomerId = 2, OnlineNutritionistId = id, IsPaidByCustomer = true, ConsultationStatus = (int)ConsultationStatus.Pending,
                ChosenDoctorConsultationTypeId = Get(s => s.Resolve<IRepository<OnlineNutritionistTreatmentCourse>>().Table.Single(c => c.OnlineNutritionistTopicMappingId == mapping).Id),
                DoctorAppointment = new DoctorAppointment { NutritionistId = id, AppointmentDate = DateTime.Today.AddDays(7), Active = true }
            };
            // The appointment is inserted before the consultation that points at it, both in one
            // scope.
            Get(s => { s.Resolve<IRepository<DoctorAppointment>>().Insert(consultation.DoctorAppointment); s.Resolve<IRepository<Consultation>>().Insert(consultation); return 0; });

            //a deactivation the form refuses (a session type its course uses taken away) cancels nothing
            Post("EditOnlineNutritionist", edit.Replace("SessionTypeIds=3", "SessionTypeIds=1") + "&Active=false", id);
            // Still pending after the refused post.
            Assert.Equal((int)ConsultationStatus.Pending, Get(s => s.Resolve<IDoctorService>().GetConsultationById(consultation.Id).ConsultationStatus));

            Post("EditOnlineNutritionist", edit + "&Active=false", id);

            // The accepted deactivation marks the future consultation as cancelled by the doctor
            // and removes the specialist's URL slug.
            Assert.Equal((int)ConsultationStatus.ByDoctor, Get(s => s.Resolve<IDoctorService>().GetConsultationById(consultation.Id).ConsultationStatus));
            Assert.False(Get(s => s.Resolve<IRepository<UrlRecord>>().Table.Any(u => u.EntityId == id && u.EntityName == "OnlineNutritionist")));
        }

        [Fact]
        public void A_specialists_password_is_set_and_an_active_specialist_is_impersonated()
        {
            var id = CreateSpecialist("Walter");
            var customerId = Get(s => s.Resolve<IOnlineNutritionistService>().GetOnlineNutritionistById(id).CustomerId);

            // The action takes customerId and newPassword as form fields and answers with a
            // "Result" flag.
            var changed = new RouteValueDictionary(((JsonResult)Post("ChangePassword", $"customerId={customerId}&newPassword=N3w-pass")).Data);
            Assert.True((bool)changed["Result"]);
            // The stored value differs from the plain text, so the password isn't kept as typed.
            Assert.NotEqual("N3w-pass", Get(s => s.Resolve<ICustomerService>().GetCustomerById(customerId).Password));

            // Before the specialist is set active below, the impersonate post only redirects back
            // to its edit page.
            Assert.Equal("EditOnlineNutritionist", ((RedirectToRouteResult)Post("EditOnlineNutritionist", "impersonate=impersonate", id)).RouteValues["action"]);
            //an active specialist is impersonated: the redirect to the specialists' area and the cookie of its session
            Get(s => { var repository = s.Resolve<IRepository<OnlineNutritionist>>(); var specialist = repository.GetById(id); specialist.Active = true; repository.Update(specialist); return 0; });
            using (var scope = Program.BeginRequest())
            {
                // The controller is kept in a variable so its response cookies can be read after
                // the action ran.
                var controller = Program.Controller<OnlineNutritionistController>(scope, Form("impersonate=impersonate"));
                var redirect = (RedirectToRouteResult)Program.OutsideRequest(() => controller.Impersonate(id));
                Assert.Equal(new object[] { "Index", "HomeDoctor", "Medical" }, new[] { redirect.RouteValues["action"], redirect.RouteValues["controller"], redirect.RouteValues["area"] });
                // The impersonation cookie carries the customer's SessionGuid attribute, read in a
                // separate scope.
                Assert.Equal(Get(s => s.Resolve<ICustomerService>().GetCustomerById(customerId).GetAttribute<string>(SystemCustomerAttributeNames.SessionGuid)),
                    controller.HttpContext.Response.Cookies["ImpersonatedSessionGuid"].Value);
            }
        }

        [Fact]
        public void Topics_are_assigned_to_a_specialist_and_enabled_marked_and_removed()
        {
            var id = CreateSpecialist("Tara");
            var first = AssignTopic(id, Topic("Allergy" + id, 200 + id));
            var second = AssignTopic(id, Topic("Surgery" + id, 300 + id));
            // Mappings is a local function declared at the end of the test; it reloads the
            // specialist's mappings in a fresh scope on each call.
            Mappings(m => m.Count == 2);

            // Field names end in the mapping id, so each post touches only that mapping, and the
            // save button's key picks the save branch.
            Post("EditOnlineNutritionist", $"topicEnabled{first}=false&pvTopicMarked{first}=true&btnSaveTopicItem{first}=save", id);
            Post("EditOnlineNutritionist", $"topicEnabled{second}=false&pvTopicMarked{second}=false&btnSaveTopicItem{second}=save", id);
            Mappings(m => !m.Single(x => x.Id == first).Enabled && m.Single(x => x.Id == first).Marked && m.Single(x => x.Id == second).Enabled);

            // The delete button's key also carries the mapping id; only the second mapping is
            // left.
            Post("EditOnlineNutritionist", $"btnDeleteTopicItem{first}=delete", id);
            Mappings(m => m.Select(x => x.Id).SequenceEqual(new[] { second }));

            void Mappings(Func<System.Collections.Generic.IList<OnlineNutritionistTopicMapping>, bool> check) =>
                Assert.True(check(Get(s => s.Resolve<IOnlineNutritionistService>().GetOnlineNutritionistById(id).OnlineNutritionistTopicMappings.ToList())));
        }

        [Fact]
        public void A_specialists_treatment_courses_are_added_edited_moved_and_deleted()
        {
            var id = CreateSpecialist("Uma");
            var mapping = AssignTopic(id, Topic("Oncology" + id, 400 + id));
            AddCourse(id, mapping, "First", 1, 1);
            AddCourse(id, mapping, "Second", 2, 2);
            // A third course at order 2, already used by "Second", is refused with this message,
            // so display orders must differ.
            Assert.Equal("Admin.OnlineNutritionist.TreatmentCourse.DisplayOrder.NotUnique", new RouteValueDictionary(AddCourse(id, mapping, "Third", 2, 2).Data)["message"]);
            // A 301-character localized description is refused by the length check on locales.
            var longDescription = (JsonResult)Post("DoctorApplicationTreatmentCourseAdd", $"OnlineNutritionistId={id}&Title=Long&Description=&OnlineNutritionistTopicMappingId={mapping}" +
                $"&MedicalServiceTypeId=2&Duration=30&Cost=100&DisplayOrder=5&SelectedMedicalServiceSessionTypeIds=3&Active=true&Locales[0].LanguageId=1&Locales[0].Description={new string('x', 301)}");
            Assert.Contains("description.lengthovermax.locales", (string)new RouteValueDictionary(longDescription.Data)["message"]);
            // Course ids for this specialist, in the order the grid lists them.
            int[] Courses() => Grid("DoctorApplicationTreatmentCourseList", $"onlineNutritionistId={id}").Data.Cast<DoctorApplicationTreatmentCourseModel>().Select(c => c.Id).ToArray();
            var ids = Courses();

            // The update changes title, duration and cost, and swaps the course's session type
            // from 3 to 1.
            Post("DoctorApplicationTreatmentCourseUpdate", $"Id={ids[1]}&OnlineNutritionistId={id}&Title=Second visit&OnlineNutritionistTopicMappingId={mapping}" +
                "&MedicalServiceTypeId=2&Duration=45&Cost=80&DisplayOrder=2&SelectedMedicalServiceSessionTypeIds=1&Active=true");
            var second = Get(s => s.Resolve<IOnlineNutritionistService>().GetOnlineNutritionistTreatmentCourseById(ids[1]));
            Assert.Equal(("Second visit", 45), (second.Title, second.Duration));
            // Session type maps are replaced, not added to: only type 1 remains.
            Assert.Equal(new[] { 1 }, Get(s => s.Resolve<IOnlineNutritionistService>().GetTreatmentCourseSessionTypeMaps(ids[1]).Select(t => t.SessionTypeId).ToArray()));

            Post("MoveDoctorTreatmentCourseUp", $"treatmentCourseId={ids[1]}&onlineNutritionistId={id}");
            // With two courses, moving the second up swaps them: [a, b] becomes [b, a].
            Assert.Equal(Enumerable.Reverse(ids), Courses());

            Assert.Equal(false, new RouteValueDictionary(((JsonResult)Post("DoctorApplicationTreatmentCourseDelete", $"id={ids[0]}")).Data)["result"]);
            // Deleting the second course also removes its session type maps.
            Post("DoctorApplicationTreatmentCourseDelete", $"id={ids[1]}");
            Assert.Equal(new[] { ids[0] }, Courses());
            Assert.Empty(Get(s => s.Resolve<IOnlineNutritionistService>().GetTreatmentCourseSessionTypeMaps(ids[1])));

            //a course of no service type opens for editing
            var untyped = new OnlineNutritionistTreatmentCourse { OnlineNutritionistTopicMappingId = mapping, Title = "Untyped", Duration = 30, Cost = 100, DisplayOrder = 9 };
            // Written straight through the repository with no service type set.
            Get(s => { s.Resolve<IRepository<OnlineNutritionistTreatmentCourse>>().Insert(untyped); return 0; });
            var page = (ViewResult)Get(s => Program.Controller<OnlineNutritionistController>(s).DoctorApplicationTreatmentCourseUpdate(untyped.Id, id));
            // The edit page still opens for it and shows service type 0.
            Assert.Equal(0, ((DoctorApplicationTreatmentCourseModel)page.Model).MedicalServiceTypeId);
        }

        [Fact]
        public void The_catalogues_are_kept_topics_session_types_show_by_titles_locations_and_languages()
        {
            var topic = Topic("Pediatrics", 500);
            var topicId = Get(s => s.Resolve<IOnlineNutritionistService>().GetOnlineNutritionistTopics(false).Single(t => t.Name == topic).Id);
            // Posting Deleted=true with a locale takes the topic out of the
            // GetOnlineNutritionistTopics(false) list.
            Post("EditOnlineNutritionistTopic", $"Id={topicId}&Name={topic}&Details=Children&DisplayOrder=500&PictureId=0&Deleted=true&Locales[0].LanguageId=1&Locales[0].Name=Pediatrie&save=save");
            Assert.DoesNotContain(topicId, Get(s => s.Resolve<IOnlineNutritionistService>().GetOnlineNutritionistTopics(false).Select(t => t.Id)));

            Post("CreateOnlineSessionType", "Id=0&Name=Online&Description=Video&Enabled=true&save=save");
            Post("CreateShowBy", "Id=0&SystemName=ExperienceHighToLow&PublicName=Most experienced&DisplayOrder=1&Enabled=true&save=save");
            Post("CreateProfessionalTitle", "Id=0&Title=Prof.&Active=true&save=save");
            Assert.Contains("Video", Grid("OnlineSessionListGrid").Data.Cast<OnlineNutritionistSessionTypeModel>().Select(t => t.Description));
            Assert.Contains("Most experienced", Grid("ShowByListGrid").Data.Cast<OnlineNutritionistShowByModel>().Select(t => t.PublicName));
            Assert.Contains("Prof.", Grid("ProfessionalTitlesGrid").Data.Cast<ProfessionalTitleModel>().Select(t => t.Title));

            var doctor = CreateSpecialist("Vera");
            // The location form assigns specialists directly; the service then finds them by
            // location.
            Post("CreateLocation", $"Id=0&Name=South clinic&Address=3 South St&Enabled=true&AssignedOnlineNutritionistsSelectedIds={doctor}&save=save");
            var location = Grid("LocationsGrid").Data.Cast<LocationModel>().Single(l => l.Name == "South clinic").Id;
            Assert.Equal(new[] { doctor }, Get(s => s.Resolve<IOnlineNutritionistService>().GetOnlineNutritionistsByLocationId(location).Select(o => o.Id).ToArray()));

            // Language 1 is renamed through the form and read back through the doctor service.
            Post("EditLanguage", "Id=1&LanguageName=English (UK)&LanguageCode=en&DisplayOrder=1&save=save");
            Assert.Equal("English (UK)", Get(s => s.Resolve<IDoctorService>().GetLanguageById(1).Name));
            // A second language is inserted directly so the delete has a row of its own to remove.
            var german = new Albelio.Core.Domain.Doctors.LanguageNomenclator { Name = "Deutsch", Code = "de" };
            Get(s => { s.Resolve<IRepository<Albelio.Core.Domain.Doctors.LanguageNomenclator>>().Insert(german); return 0; });
            Post("DeleteLanguage", "", german.Id);
            Assert.Null(Get(s => s.Resolve<IDoctorService>().GetLanguageById(german.Id)));
        }

        [Fact]
        public void Approving_a_review_sends_inbox_messages_a_hub_counter_and_two_emails_and_a_review_is_deleted()
        {
            var id = CreateSpecialist("Rita");
            var review = new CustomerReview { OnlineNutritionistId = id, CustomerId = 2, Content = "Great", DateCreated = DateTime.UtcNow };
            Get(s => { s.Resolve<IRepository<CustomerReview>>().Insert(review); return 0; });
            var customerId = Get(s => s.Resolve<IOnlineNutritionistService>().GetOnlineNutritionistById(id).CustomerId);
            // Counts every row of a table in a fresh scope; taken before and after the approval.
            int Count<T>() where T : Albelio.Core.BaseEntity => Get(s => s.Resolve<IRepository<T>>().Table.Count());
            var (messages, emails) = (Count<MessageInbox>(), Count<QueuedEmail>());

            Post("EditCustomerReview", "markreviewasapproved=approve", review.Id);

            Assert.True(Get(s => s.Resolve<IDoctorService>().GetCustomerReviewById(review.Id).IsApproved));
            // Approval adds two inbox messages and queues two emails.
            Assert.Equal((messages + 2, emails + 2), (Count<MessageInbox>(), Count<QueuedEmail>()));
            // The message-counter update ends with the specialist's customer id as its last
            // argument.
            Assert.Contains(NotificationsHubService.Updates, u => u.StartsWith("UpdateSpecialistMessagesCounter") && u.EndsWith(", " + customerId + ")"));

            Post("DeleteCustomerReview", "", review.Id);
            // The deleted review is no longer found by id.
            Assert.Null(Get(s => s.Resolve<IDoctorService>().GetCustomerReviewById(review.Id)));
        }

        [Fact]
        public void Documents_for_all_specialists_are_uploaded_checked_listed_downloaded_and_deleted()
        {
            var pdf = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4 guide");
            // Posts the title and one file under the field name "document" and returns the
            // "success" flag of the JSON answer.
            object Upload(string title, byte[] content) => new RouteValueDictionary(((JsonResult)Post("UploadOnlineNutritionistDocument",
                "documentTitle=" + title, null, Program.File("guide.pdf", "application/pdf", content, "document"))).Data)["success"];

            // Bytes that aren't a PDF are refused; so is a title with a colon, even with valid
            // content.
            Assert.Equal(false, Upload("Not a pdf", new byte[] { 1, 2, 3, 4 }));
            Assert.Equal(false, Upload("bad:title", pdf));
            Assert.Equal(true, Upload("Guide", pdf));

            var document = Grid("OnlineNutritionistDocumentGrid").Data.Cast<OnlineNutritionistDocumentModel>().Single(d => d.DocumentTitle == "Guide");
            using (var scope = Program.BeginRequest())
            {
                // The document is fetched by its DownloadGuid; the download name is the title plus
                // ".pdf".
                var file = (FileContentResult)Program.Controller<OnlineNutritionistController>(scope).DownloadOnlineNutritionistDocument(document.DownloadGuid.Value);
                Assert.Equal(pdf, file.FileContents);
                Assert.Equal("Guide.pdf", file.FileDownloadName);
            }
            // The documents list filtered by uploader, customer 1, includes it too.
            Assert.Contains("Guide", Grid("OnlineNutritionistDocumentsList", "uploadedByCustomerId=1").Data.Cast<OnlineNutritionistDocumentsGridModel>().Select(d => d.DocumentTitle));

            Post("DeleteOnlineNutritionistDocument", "documentId=" + document.Id);
            // Once deleted, the document's id is gone from the grid.
            Assert.DoesNotContain(document.Id, Grid("OnlineNutritionistDocumentGrid").Data.Cast<OnlineNutritionistDocumentModel>().Select(d => d.Id));
        }
    }
}
