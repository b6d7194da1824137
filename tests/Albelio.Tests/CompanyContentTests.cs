/*
 * Checks that content saved through the admin supplier, slideshow and clients controllers reaches
 * the matching public controllers. Save gives a controller for a fresh request scope the model as
 * JSON in the form field "model", along with any uploads, and reads the new id from the JSON
 * result. The public side is then checked in a separate scope, including that each served picture
 * holds exactly the uploaded bytes. One test also builds a JsonDbContext over App_Data to check
 * that slide ids keep growing after a delete and a reload.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Web.Framework.Kendoui;
using Newtonsoft.Json;
using Xunit;
using AdminClients = Albelio.Admin.Controllers.ClientsController;
using AdminSlideshow = Albelio.Admin.Controllers.SlideshowController;
using AdminSupplier = Albelio.Admin.Controllers.SupplierController;
using PublicCustomerWork = Albelio.Web.Controllers.CustomerWorkController;
using PublicSlideshow = Albelio.Web.Controllers.SlideshowController;
using PublicSupplier = Albelio.Web.Controllers.SupplierController;

namespace Albelio.Tests
{
    /// <summary>
    /// Company content: what the administrator saves, the public page shows
    /// </summary>
    public class CompanyContentTests
    {
        /// <summary>A 1x1 PNG picture</summary>
        private static readonly byte[] Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

        /// <summary>
        /// Calls Program.File again on each use, so each save gets its own upload of the Png bytes.
        /// </summary>
        private static HttpPostedFileBase Logo() => Program.File("logo.png", "image/png", Png);

        /// <summary>Posts the model as the admin pages do (JSON in the "model" field, the picture as a file)</summary>
        private static int Save<T>(Func<T, ActionResult> save, object model, params HttpPostedFileBase[] files) where T : Controller
        {
            using (var scope = Program.BeginRequest())
            {
                var form = new NameValueCollection { ["model"] = JsonConvert.SerializeObject(model) };
                // The JSON data is cast to int, so a save that answers with anything other than an
                // int throws. The clients test shows that a refused upload answers 0.
                return (int)((JsonResult)save(Program.Controller<T>(scope, form, files))).Data;
            }
        }

        /// <summary>
        /// Prefixes "~" to the served URL, maps it to a file and requires that file's bytes to
        /// equal Png.
        /// </summary>
        private static void AssertPicture(string url) =>
            Assert.Equal(Png, File.ReadAllBytes(CommonHelper.MapPath("~" + url)));

        [Fact]
        public void Suppliers_published_supplier_with_logo_is_on_the_public_page_and_unpublished_one_is_not()
        {
            var shown = Save<AdminSupplier>(c => c.SaveSupplier(), new { Title = "Shown Supplier", LinkUrl = "http://supplier.test", LanguageId = 1, DisplayNumber = 1, Published = true, IsActive = true }, Logo());
            // The hidden supplier has no logo, link or display number, so these are optional.
            var hidden = Save<AdminSupplier>(c => c.SaveSupplier(), new { Title = "Hidden Supplier", LanguageId = 1, Published = false, IsActive = true });
            Assert.True(shown > 0 && hidden > 0);

            using (var scope = Program.BeginRequest())
            {
                var admin = Program.Controller<AdminSupplier>(scope);
                // KeyWork "SUPPLIER" is in upper case, yet the grid must return both suppliers,
                // published or not.
                var grid = (DataSourceResult)((JsonResult)admin.List(new DataSourceRequest(),
                    new Albelio.Admin.Models.Supplier.SupplierModel { KeyWork = "SUPPLIER", LanguageId = 1 })).Data;
                // Both sides are sorted, so the grid's order does not matter.
                Assert.Equal(new[] { hidden, shown }.OrderBy(i => i),
                    grid.Data.Cast<Albelio.Core.Domain.Supplier.SupplierViewModel>().Select(s => s.Id).OrderBy(i => i));

                // EditSupplier receives a model carrying only the Id and answers with the stored
                // view model as JSON.
                var edited = ((JsonResult)admin.EditSupplier(new Albelio.Admin.Models.Supplier.SupplierModel { Id = shown })).Data;
                Assert.Equal("http://supplier.test", ((Albelio.Core.Domain.Supplier.SupplierViewModel)edited).LinkUrl);

                var page = (IList<Albelio.Web.Models.Supplier.SupplierModel>)((ViewResult)Program.Controller<PublicSupplier>(scope).Supplier()).Model;
                // Only published suppliers reach the public page, so of the titles ending in
                // "Supplier" only the shown one is left.
                var supplier = Assert.Single(page.Where(s => s.Title.EndsWith("Supplier")));
                Assert.Equal("Shown Supplier", supplier.Title);
                AssertPicture(supplier.UrlImage);

                // DeleteSupplier answers with the id it deleted.
                Assert.Equal(hidden, ((JsonResult)admin.DeleteSupplier(new Albelio.Admin.Models.Supplier.SupplierModel { Id = hidden })).Data);
            }
        }

        [Fact]
        public void Slides_the_home_page_shows_the_published_slides_of_a_picture_position()
        {
            // The three slides differ in publication or position; only shown is both published and
            // at position 4.
            var shown = Save<AdminSlideshow>(c => c.SaveSlideshow(), new { Title = "Shown slide", Short = "Welcome", PositionPicture = 4, LanguageId = 1, Published = true, IsActive = true }, Logo());
            var hidden = Save<AdminSlideshow>(c => c.SaveSlideshow(), new { Title = "Hidden slide", Short = "Not yet", PositionPicture = 4, LanguageId = 1, Published = false, IsActive = true }, Logo());
            var elsewhere = Save<AdminSlideshow>(c => c.SaveSlideshow(), new { Title = "Other position slide", Short = "Below", PositionPicture = 5, LanguageId = 1, Published = true, IsActive = true });
            Assert.True(shown > 0 && hidden > 0 && elsewhere > 0);

            using (var scope = Program.BeginRequest())
            {
                // The lower-case search "hidden slide" must match the title "Hidden slide", and
                // the row reports language 1 by name.
                var grid = (DataSourceResult)((JsonResult)Program.Controller<AdminSlideshow>(scope).List(new DataSourceRequest(),
                    new Albelio.Admin.Models.Slideshow.SlideshowModel { KeyWork = "hidden slide" })).Data;
                var row = Assert.Single(grid.Data.Cast<Albelio.Core.Domain.Slideshow.SlideshowViewModel>());
                Assert.Equal(("Not yet", 4, "English"), (row.Short, row.PositionPicture, row.LanguageName));

                // HomePicture(4) returns a partial view that leaves out the unpublished slide and
                // the slide at position 5.
                var result = (PartialViewResult)Program.Controller<PublicSlideshow>(scope).HomePicture(4);
                var slide = Assert.Single((IList<Albelio.Web.Models.Slideshow.SlideshowModel>)result.Model);
                Assert.Equal((shown, "Shown slide", "Welcome", 4), (slide.Id, slide.Title, slide.Short, slide.PositionPicture));
                AssertPicture(slide.UrlImage);
            }
        }

        [Fact]
        public void Slides_a_deleted_slide_id_is_not_given_again_also_after_a_restart()
        {
            var first = Save<AdminSlideshow>(c => c.SaveSlideshow(), new { Title = "First slide", PositionPicture = 6, LanguageId = 1 });
            var second = Save<AdminSlideshow>(c => c.SaveSlideshow(), new { Title = "Second slide", PositionPicture = 6, LanguageId = 1 });
            using (var scope = Program.BeginRequest())
                Program.Controller<AdminSlideshow>(scope).DeleteSlideshow(new Albelio.Admin.Models.Slideshow.SlideshowModel { Id = second });
            var third = Save<AdminSlideshow>(c => c.SaveSlideshow(), new { Title = "Third slide", PositionPicture = 6, LanguageId = 1 });
            // The third slide must get an id above the deleted second one rather than reuse it.
            Assert.True(third > second && second > first);

            //a restart reads the tables again from App_Data
            var restarted = new Albelio.Stubs.Data.JsonDbContext(CommonHelper.MapPath("~/App_Data/Data"));
            // Adding a row to the reloaded set assigns an id, which must still be above third, so
            // the highest id survives the reload.
            Assert.True(restarted.Set<Albelio.Core.Domain.Slideshow.Slideshow>().Add(new Albelio.Core.Domain.Slideshow.Slideshow()).Id > third);
        }

        [Fact]
        public void Clients_active_customer_work_is_on_the_public_page_the_inactive_one_and_a_non_picture_are_not()
        {
            // Shown and inactive differ only in IsActive and link, which isolates the active
            // filter of the public page.
            var shown = Save<AdminClients>(c => c.SaveCustomerWork(), new { Title = "Active Client", LinkUrl = "http://client.test", LanguageId = 1, Published = true, IsActive = true }, Logo());
            var inactive = Save<AdminClients>(c => c.SaveCustomerWork(), new { Title = "Inactive Client", LanguageId = 1, Published = true, IsActive = false }, Logo());
            Assert.True(shown > 0 && inactive > 0);
            //the controller asks for the upload to be checked: a file that is no picture is refused
            Assert.Equal(0, Save<AdminClients>(c => c.SaveCustomerWork(), new { Title = "Text Client", LanguageId = 1, Published = true, IsActive = true },
                Program.File("notes.png", "image/png", System.Text.Encoding.ASCII.GetBytes("not a picture"))));

            using (var scope = Program.BeginRequest())
            {
                // The lower-case KeyWork "client" matches both saved titles. The refused "Text
                // Client" was never stored, so the grid holds exactly these two titles, sorted
                // here by title.
                var grid = (DataSourceResult)((JsonResult)Program.Controller<AdminClients>(scope).List(new DataSourceRequest(),
                    new Albelio.Admin.Models.CustomerWork.CustomerWorkModel { KeyWork = "client", LanguageId = 1 })).Data;
                Assert.Equal(new[] { "Active Client", "Inactive Client" },
                    grid.Data.Cast<Albelio.Core.Domain.CustomerWork.CustomerWorkViewModel>().Select(w => w.Title).OrderBy(t => t));

                // With null as the page, the public list must leave out the inactive client.
                var page = (PagedList.IPagedList<Albelio.Web.Models.CustomerWork.CustomerWorkModel>)((ViewResult)Program.Controller<PublicCustomerWork>(scope).CustomerWork(null)).Model;
                var work = Assert.Single(page.Where(w => w.Title.EndsWith("Client")));
                Assert.Equal(("Active Client", "http://client.test"), (work.Title, work.LinkUrl));
                AssertPicture(work.UrlImage);
            }
        }
    }
}
