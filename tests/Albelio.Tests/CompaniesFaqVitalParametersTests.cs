/*
 * Exercises the admin pages for companies, frequently asked questions and standard vital
 * parameters by posting URL-encoded form strings to controller actions. Post and
 * PostOutsideRequest each open a request scope and turn the string into a form through
 * SpecialistsTests.Form. Grid posts the first page of up to 100 rows and casts the
 * DataSourceResult rows. Get resolves services in a fresh scope, so each read sees what earlier
 * posts saved. A refused form comes back as a ViewResult whose ModelState holds the messages
 * checked here.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using Albelio.Admin.Controllers;
using Albelio.Admin.Models.Company;
using Albelio.Admin.Models.FrequentlyAskedQuestions;
using Albelio.Admin.Models.VitalParameters;
using Albelio.Core.Data;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.OnlineNutritionists;
using Albelio.Services.Companies;
using Albelio.Services.FrequentlyAskedQuestions;
using Albelio.Services.VitalParameters;
using Albelio.Web.Framework.Kendoui;
using Autofac;
using Xunit;

namespace Albelio.Tests
{
    /// <summary>
    /// The companies', FAQ and vital parameters' admin pages
    /// </summary>
    public class CompaniesFaqVitalParametersTests
    {
        /// <summary>
        /// Posts the form to the named action of controller T in a new scope. Callers also pass id
        /// for the edit and delete actions.
        /// </summary>
        private static ActionResult Post<T>(string action, string form, object id = null) where T : Controller
        {
            using (var scope = Program.BeginRequest())
                return Program.Post<T>(scope, action, SpecialistsTests.Form(form), id);
        }

        /// <summary>A form whose validator reads the columns' lengths from the EF model, which reads configuration (see Program.OutsideRequest)</summary>
        private static ActionResult PostOutsideRequest<T>(string action, string form, object id = null) where T : Controller
        {
            using (var scope = Program.BeginRequest())
                return Program.OutsideRequest(() => Program.Post<T>(scope, action, SpecialistsTests.Form(form), id));
        }

        /// <summary>
        /// Runs get against a fresh scope and disposes the scope afterwards. The tests use it both
        /// for reads and, by returning 0, for inserts.
        /// </summary>
        private static T Get<T>(Func<ILifetimeScope, T> get)
        {
            using (var scope = Program.BeginRequest())
                return get(scope);
        }

        /// <summary>
        /// Puts the paging fields in front of form, so "SearchTerm=Pulse" is posted as
        /// "Page=1&amp;PageSize=100&amp;SearchTerm=Pulse". It returns the rows cast to TModel; rows
        /// past the first 100 are not seen.
        /// </summary>
        private static TModel[] Grid<T, TModel>(string action, string form = "") where T : Controller =>
            ((DataSourceResult)((JsonResult)Post<T>(action, "Page=1&PageSize=100&" + form)).Data).Data.Cast<TModel>().ToArray();

        [Fact]
        public void Companies_are_listed_created_and_edited_and_one_with_specialists_is_not_deleted()
        {
            Post<CompanyController>("Create", "Id=0&Name=Medica&Details=Clinics&MobilePaySignature=MED1&MobilePayFolderName=medica&save=save");
            // Sana is posted without Details, so Details is optional.
            Post<CompanyController>("Create", "Id=0&Name=Sana&MobilePaySignature=SAN1&MobilePayFolderName=sana&save=save");
            // An empty name must be refused with the required-name message.
            var empty = (ViewResult)Post<CompanyController>("Create", "Id=0&Name=&MobilePaySignature=X&MobilePayFolderName=x&save=save");
            Assert.Equal(new[] { "The company's name is required." }, empty.ViewData.ModelState["Name"].Errors.Select(e => e.ErrorMessage));
            var companies = Grid<CompanyController, CompanyModel>("CompaniesList");
            // Id searches the grid snapshot taken above by exact name, so it keeps finding the
            // original names after the renames below.
            int Id(string name) => companies.Single(c => c.Name == name).Id;

            // The customer is inserted first so the Id its insert gives can link a nutritionist to
            // Medica, which makes Medica a company with a specialist.
            var customer = new Customer { CustomerGuid = Guid.NewGuid(), Email = "medic@albelio.test", Active = true, CreatedOnUtc = DateTime.UtcNow };
            Get(s => { s.Resolve<IRepository<Customer>>().Insert(customer); return 0; });
            Get(s => { s.Resolve<IRepository<OnlineNutritionist>>().Insert(new OnlineNutritionist { CustomerId = customer.Id, FirstName = "Ilie", CompanyId = Id("Medica") }); return 0; });

            // Both companies are renamed with " SRL" appended and posted with Deleted=true.
            foreach (var name in new[] { "Medica", "Sana" })
                Post<CompanyController>("Edit", $"Id={Id(name)}&Name={name} SRL&PictureId=0&MobilePaySignature=S&MobilePayFolderName=f&Deleted=true&save=save");

            // Medica, which has a specialist, keeps its old name and stays undeleted, while Sana
            // takes both the new name and the deleted flag. So the whole edit is refused for a
            // company with specialists, not only the deletion.
            var (medica, sana) = Get(s => (s.Resolve<ICompanyService>().GetCompanyById(Id("Medica")), s.Resolve<ICompanyService>().GetCompanyById(Id("Sana"))));
            Assert.Equal(("Medica", false), (medica.Name, medica.Deleted));
            Assert.Equal(("Sana SRL", true), (sana.Name, sana.Deleted));
        }

        [Fact]
        public void Frequently_asked_questions_are_added_listed_edited_and_deleted()
        {
            // FAQ create and edit go through PostOutsideRequest because of their validator; delete
            // uses plain Post.
            PostOutsideRequest<FrequentlyAskedQuestionController>("CreateFAQ", "Id=0&Question=Is it free?&Answer=No.&Published=true&save=save");
            var empty = (ViewResult)PostOutsideRequest<FrequentlyAskedQuestionController>("CreateFAQ", "Id=0&Question=&Answer=Yes&save=save");
            Assert.Equal(new[] { "The question is required." }, empty.ViewData.ModelState["Question"].Errors.Select(e => e.ErrorMessage));
            var id = Grid<FrequentlyAskedQuestionController, FrequentlyAskedQuestionModel>("ListFaq").Single(f => f.Question == "Is it free?").Id;

            // The id goes both in the form and as the action argument.
            PostOutsideRequest<FrequentlyAskedQuestionController>("EditFAQ", $"Id={id}&Question=Is it free?&Answer=The first visit is.&Published=false&save=save", id);
            var faq = Get(s => s.Resolve<IFrequentlyAskedQuestionService>().GetFrequentlyAskedQuestionById(id));
            Assert.Equal(("The first visit is.", false), (faq.Answer, faq.Published));

            Post<FrequentlyAskedQuestionController>("DeleteFAQ", "", id);
            // After deletion the id no longer appears in the grid.
            Assert.DoesNotContain(id, Grid<FrequentlyAskedQuestionController, FrequentlyAskedQuestionModel>("ListFaq").Select(f => f.Id));
        }

        [Fact]
        public void Standard_vital_parameters_are_added_searched_and_edited_and_a_name_is_not_taken_twice()
        {
            Post<VitalParametersController>("CreateStandardParameter", "Id=0&Name=Pulse&MeasureUnit=bpm&Status=true&save=save");
            Post<VitalParametersController>("CreateStandardParameter", "Id=0&Name=Temperature&MeasureUnit=C&Status=true&save=save");
            // A second "Pulse" with another unit is posted; the search below must still find one
            // Pulse with unit bpm, so the duplicate name is not stored.
            Post<VitalParametersController>("CreateStandardParameter", "Id=0&Name=Pulse&MeasureUnit=/min&Status=true&save=save");
            // Glucose has an empty unit and must be refused with the unit message.
            var empty = (ViewResult)Post<VitalParametersController>("CreateStandardParameter", "Id=0&Name=Glucose&MeasureUnit=&save=save");
            Assert.Equal(new[] { "The unit of measure is required." }, empty.ViewData.ModelState["MeasureUnit"].Errors.Select(e => e.ErrorMessage));

            var pulse = Grid<VitalParametersController, StandardParamGridModel>("VitalParametersStandardListSearch", "SearchTerm=Pulse").Single();
            Assert.Equal("bpm", pulse.MeasureUnit);
            // Status=false deactivates Pulse and adds a description.
            Post<VitalParametersController>("EditStandardParam", $"Id={pulse.Id}&Name=Pulse&MeasureUnit=bpm&Description=At rest&Status=false&save=save", pulse.Id);

            var edited = Get(s => s.Resolve<IVitalParametersService>().GetStandardParamById(pulse.Id));
            Assert.Equal(("At rest", false), (edited.Description, edited.Status));
            // Because Pulse is now inactive, it drops out of GetActiveStandardParams.
            Assert.DoesNotContain(pulse.Id, Get(s => s.Resolve<IVitalParametersService>().GetActiveStandardParams().Select(p => p.Id)));

            //the normal interval is kept on create and on edit
            Post<VitalParametersController>("CreateStandardParameter", "Id=0&Name=Oxygen&MeasureUnit=pct&IntervalMin=94&IntervalMax=100&Status=true&save=save");
            var oxygen = Grid<VitalParametersController, StandardParamGridModel>("VitalParametersStandardListSearch", "SearchTerm=Oxygen").Single();
            // The id comes from the grid and the stored row comes from the service, so the decimal
            // interval can be compared: 94 and 100, posted as text, must be stored as 94 and 100.
            var created = Get(s => s.Resolve<IVitalParametersService>().GetStandardParamById(oxygen.Id));
            Assert.Equal(((decimal?)94, (decimal?)100), (created.IntervalMin, created.IntervalMax));
            // Editing to 92 and 99 must replace both bounds.
            Post<VitalParametersController>("EditStandardParam", $"Id={oxygen.Id}&Name=Oxygen&MeasureUnit=pct&IntervalMin=92&IntervalMax=99&Status=true&save=save", oxygen.Id);
            var stored = Get(s => s.Resolve<IVitalParametersService>().GetStandardParamById(oxygen.Id));
            Assert.Equal(((decimal?)92, (decimal?)99), (stored.IntervalMin, stored.IntervalMax));
        }
    }
}
