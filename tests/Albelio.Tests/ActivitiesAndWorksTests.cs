/*
 * Drives the admin controllers to create activities and works with uploaded pictures, then reads
 * them back through the public controllers and the activities model factory. Each helper and each
 * check opens its own request scope from Program, so what one scope writes is read from a fresh
 * one. Served pictures are compared byte for byte with the uploads by mapping each returned URL to
 * a file under the application root.
 */
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Web.Factories;
using Autofac;
using Xunit;
using AdminActivitiesController = Albelio.Admin.Controllers.ActivitiesController;
using AdminWorksController = Albelio.Admin.Controllers.AchievementsController;
using PublicActivitiesController = Albelio.Web.Controllers.ActivitiesController;
using PublicWorkController = Albelio.Web.Controllers.WorkController;

namespace Albelio.Tests
{
    public class ActivitiesAndWorksTests
    {
        /// <summary>
        /// The bytes the tests upload and later expect back from disk; the list picture is expected
        /// to be the first upload, Png.
        /// </summary>
        private static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 4, 5, 6 };
        private static readonly byte[] Jpeg = { 0xFF, 0xD8, 0xFF, 0xE0, 7, 8, 9 };

        /// <summary>
        /// Posts an activity to the admin Create action in its own scope and returns the new id
        /// from the route values of the redirect. The cast throws if Create answers with anything
        /// else, for example a view after failed validation. Short and Full come from the title, so
        /// "Active Activity" gets Full "&lt;p&gt;Active Activity full&lt;/p&gt;".
        /// </summary>
        private static int CreateActivity(string title, bool active, params HttpPostedFileBase[] files)
        {
            using (var scope = Program.BeginRequest())
            {
                var model = new Albelio.Admin.Models.Activities.ActivitiesModel
                {
                    Title = title, Short = title + " short", Full = "<p>" + title + " full</p>", LanguageId = 1, IsActive = active, Files = files
                };
                var result = (RedirectToRouteResult)Program.Controller<AdminActivitiesController>(scope).Create(model, true);
                return (int)result.RouteValues["id"];
            }
        }

        /// <summary>
        /// Works the same way as CreateActivity. Client is "Client of " plus the title, which the
        /// work detail check reads back.
        /// </summary>
        private static int CreateWork(string title, bool active, params HttpPostedFileBase[] files)
        {
            using (var scope = Program.BeginRequest())
            {
                var model = new Albelio.Admin.Models.Works.WorksModel
                {
                    Title = title, Client = "Client of " + title, Full = "<p>" + title + "</p>", LanguageId = 1, IsActive = active, Files = files
                };
                var result = (RedirectToRouteResult)Program.Controller<AdminWorksController>(scope).Create(model, true);
                return (int)result.RouteValues["id"];
            }
        }

        /// <summary>
        /// Prefixes "~" to a served URL, maps it to a path and returns the file's bytes, so a
        /// missing file throws instead of failing a comparison.
        /// </summary>
        private static byte[] Served(string url) => File.ReadAllBytes(CommonHelper.MapPath("~" + url));

        [Fact]
        public void Active_activity_with_pictures_is_listed_shown_and_on_the_homepage_and_inactive_one_is_not()
        {
            // The second file has an empty content type, yet the detail check below still expects
            // it stored and served as Jpeg.
            var active = CreateActivity("Active Activity", true, Program.File("a.png", "image/png", Png), Program.File("b.jpg", "", Jpeg));
            var inactive = CreateActivity("Inactive Activity", false, Program.File("c.png", "image/png", Png));

            using (var scope = Program.BeginRequest())
            {
                var page = (PagedList.IPagedList<Albelio.Web.Models.Activities.ActivitiesModel>)
                    ((ViewResult)Program.Controller<PublicActivitiesController>(scope).Activities(null)).Model;
                // Exactly one listed title may end in " Activity", so the inactive activity must
                // be absent from the page.
                var listed = Assert.Single(page, a => a.Title.EndsWith(" Activity"));
                Assert.Equal(active, listed.Id);
                Assert.Equal(Png, Served(listed.ImageUrl));

                var item = (Albelio.Web.Models.Activities.ActivitiesModel)
                    ((ViewResult)Program.Controller<PublicActivitiesController>(scope).ActivitiesItem(active)).Model;
                Assert.Equal("<p>Active Activity full</p>", item.Full);
                // The images come back in upload order, Png then Jpeg.
                Assert.Equal(new[] { Png, Jpeg }, item.Images.Select(p => Served(p.Url)));
                // An inactive activity gives a view with a null model rather than an error.
                Assert.Null(((ViewResult)Program.Controller<PublicActivitiesController>(scope).ActivitiesItem(inactive)).Model);

                var homepage = scope.Resolve<IActivitiesModelFactory>().PrepareHomepageActivitiesModels();
                Assert.Contains(homepage.ActivitiesItems, a => a.Id == active);
                Assert.DoesNotContain(homepage.ActivitiesItems, a => a.Title == "Inactive Activity");
            }
        }

        [Fact]
        public void Editing_an_activity_deletes_the_ticked_pictures_adds_new_ones_and_keeps_its_creation_date()
        {
            var id = CreateActivity("Edited Activity", true, Program.File("a.png", "image/png", Png));
            System.DateTime created;
            using (var scope = Program.BeginRequest())
            {
                var admin = Program.Controller<AdminActivitiesController>(scope);
                // The admin GET action supplies the edit model, with the creation date and the id
                // of the single picture.
                var model = (Albelio.Admin.Models.Activities.ActivitiesModel)((ViewResult)admin.Edit(id)).Model;
                created = model.CreateDate;
                var oldPicture = Assert.Single(model.ImagesUrl).PictureId;
                model.Title = "Renamed Activity";
                // CreateDate is cleared before posting, so the check below shows that Edit keeps
                // the stored date rather than the posted one.
                model.CreateDate = default;
                // ImageDeletes holds picture ids as text; here it is the one old id.
                model.ImageDeletes = oldPicture.ToString();
                model.Files = new[] { Program.File("b.jpg", "image/jpeg", Jpeg) };
                admin.Edit(model, false);
            }
            using (var scope = Program.BeginRequest())
            {
                // A fresh scope reads what Edit saved.
                var item = scope.Resolve<IActivitiesModelFactory>().GetActivitiesPulishById(id);
                Assert.Equal("Renamed Activity", item.Title);
                Assert.Equal(created, item.CreateDate);
                // Only the new Jpeg remains, so the ticked Png was removed and the upload was
                // added.
                Assert.Equal(new[] { Jpeg }, item.Images.Select(p => Served(p.Url)));
            }
        }

        [Fact]
        public void Active_work_with_pictures_is_listed_and_shown_and_inactive_one_is_not()
        {
            var active = CreateWork("Active Work", true, Program.File("a.png", "image/png", Png), Program.File("b.jpg", "image/jpeg", Jpeg));
            var inactive = CreateWork("Inactive Work", false, Program.File("c.png", "image/png", Png));

            using (var scope = Program.BeginRequest())
            {
                var page = (PagedList.IPagedList<Albelio.Web.Models.Works.WorksModel>)
                    ((ViewResult)Program.Controller<PublicWorkController>(scope).Work(null)).Model;
                // Exactly one listed title may end in " Work", so the inactive work is left out.
                var listed = Assert.Single(page, w => w.Title.EndsWith(" Work"));
                Assert.Equal(active, listed.Id);
                Assert.Equal(Png, Served(listed.ImageUrl));

                var item = (Albelio.Web.Models.Works.WorksModel)((ViewResult)Program.Controller<PublicWorkController>(scope).WorkItem(active)).Model;
                Assert.Equal("Client of Active Work", item.Client);
                Assert.Equal(new[] { Png, Jpeg }, item.Images.Select(p => Served(p.Url)));
                // As with activities, an inactive work gives a null view model.
                Assert.Null(((ViewResult)Program.Controller<PublicWorkController>(scope).WorkItem(inactive)).Model);
            }
        }
    }
}
