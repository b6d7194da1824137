/*
 * Drives the projects-under-construction pages end to end. A helper posts an admin model through
 * the admin controller in its own request scope and takes the new id from the redirect. The tests
 * then read the same record back in a second scope, through the homepage factory, the public list
 * and the detail action. Uploaded files go in as posted file objects and come back as site URLs,
 * which are mapped to disk and compared byte for byte with what was sent. In the edit test each
 * step builds on the one before, so their order matters.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Albelio.Admin.Controllers;
using Albelio.Admin.Models.ProjectsUnderConstructions;
using Albelio.Core;
using Albelio.Web.Controllers;
using Albelio.Web.Factories;
using Albelio.Web.Models.ProjectsUnderConstructions;
using Autofac;
using Xunit;

namespace Albelio.Tests
{
    public class ProjectsUnderConstructionTests
    {
        /// <summary>
        /// Raw file contents for the uploads; the tests only compare them as bytes with what the
        /// site writes to disk.
        /// </summary>
        private static readonly byte[] Red = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAEElEQVR4nGP4z8AARwzEcQCukw/x0F8jngAAAABJRU5ErkJggg==");
        private static readonly byte[] Green = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAD0lEQVR4nGNg+M+AQMRxAJ6jD/Flt2QIAAAAAElFTkSuQmCC");

        private static int Create(string title, bool active, params HttpPostedFileBase[] files)
        {
            using (var scope = Program.BeginRequest())
            {
                var model = new ProjectsUnderConstructionAdModel
                {
                    Title = title, Short = title + " short", Full = title + " full", LanguageId = 1, IsActive = active,
                    PositionPictureId = 2, PositionContentId = 1, Files = files
                };
                // The admin Create answers with a redirect whose route values carry the new
                // record's id; the cast throws if a view comes back instead, e.g. when validation
                // fails.
                var result = (RedirectToRouteResult)Program.Controller<ProjectsOnGoingController>(scope).Create(model, true);
                return (int)result.RouteValues["id"];
            }
        }

        /// <summary>
        /// The detail action's view model, or null when the record is not shown, as asserted for
        /// the inactive project.
        /// </summary>
        private static ProjectsUnderConstructionViewModel Item(ILifetimeScope scope, int id) =>
            (ProjectsUnderConstructionViewModel)((ViewResult)Program.Controller<ProjectsUnderConstructionController>(scope).ProjectsUnderConstructionItem(id)).Model;

        [Fact]
        public void Active_project_with_pictures_is_shown_on_homepage_list_and_detail_and_inactive_one_is_not()
        {
            // The second file has an empty content type and is still expected to be stored, second
            // after the first.
            var active = Create("Shown Tower", true, Program.File("red.png", "image/png", Red), Program.File("green.png", "", Green));
            var inactive = Create("Hidden Bridge", false, Program.File("red.png", "image/png", Red));

            using (var scope = Program.BeginRequest())
            {
                var home = scope.Resolve<IProjectsUnderConstructionModelFactory>().PrepareHomepageProjectsUnderConstructionModels();
                var block = home.ProjectsUnderConstructionsItems.Single(p => p.Id == active);
                // 2 is the PositionPictureId given in Create, carried through to the homepage
                // block.
                Assert.Equal(2, block.PositionPicture);
                Assert.DoesNotContain(home.ProjectsUnderConstructionsItems, p => p.Id == inactive);

                var list = (PagedList.IPagedList<ProjectsUnderConstructionViewModel>)((ViewResult)Program.Controller<ProjectsUnderConstructionController>(scope).ProjectsUnderConstructionListMenu(null)).Model;
                Assert.Contains(list, p => p.Id == active);
                Assert.DoesNotContain(list, p => p.Id == inactive);
                // The list's ImageUrl is expected to be the first uploaded picture; the "~" prefix
                // makes the site-relative URL mappable to a disk path.
                Assert.Equal(Red, File.ReadAllBytes(CommonHelper.MapPath("~" + list.Single(p => p.Id == active).ImageUrl)));

                var detail = Item(scope, active);
                Assert.Equal("Shown Tower full", detail.Full);
                Assert.Equal(new[] { Red, Green }, detail.Images.Select(i => File.ReadAllBytes(CommonHelper.MapPath("~" + i.Url))));
                Assert.Null(Item(scope, inactive));
            }
        }

        [Fact]
        public void Edit_deletes_the_ticked_pictures_and_adds_new_ones_and_a_file_that_is_no_image_is_refused()
        {
            var id = Create("Edited Tower", true, Program.File("red.png", "image/png", Red));
            using (var scope = Program.BeginRequest())
            {
                var admin = Program.Controller<ProjectsOnGoingController>(scope);
                var model = (ProjectsUnderConstructionAdModel)((ViewResult)admin.Edit(id)).Model;
                // ImageDeletes takes picture ids as text; ticking the single existing picture
                // makes this edit replace it with the new file.
                model.ImageDeletes = model.ImagesUrl.Single().PictureId.ToString();
                model.Files = new[] { Program.File("green.png", "image/png", Green) };
                admin.Edit(model, false);

                Assert.Equal(new[] { Green }, Item(scope, id).Images.Select(i => File.ReadAllBytes(CommonHelper.MapPath("~" + i.Url))));

                model.ImageDeletes = null;
                model.Files = new[] { Program.File("fake.png", "image/png", new byte[] { 1, 2, 3 }) };
                // A fresh controller takes the refused upload, and the failed edit must leave the
                // one picture from the previous step in place.
                Assert.ThrowsAny<ArgumentException>(() => Program.Controller<ProjectsOnGoingController>(scope).Edit(model, false));
                Assert.Single(Item(scope, id).Images);
            }
        }
    }
}
