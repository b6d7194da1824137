/*
 * Drives the admin controllers the way their pages post to them. Post turns a query-like string
 * into a form and sends it to an action in a fresh request scope, Value pulls one member out of a
 * JSON answer by reflection, and Get runs a service call in its own scope. Pictures are uploaded
 * first through the picture controller, and the returned id is then posted with press clippings
 * and home page banners. Each test reads its records back through a later action or service to
 * check what was saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Albelio.Admin.Controllers;
using Albelio.Admin.Models.Fenmetor.Homepage;
using Albelio.Admin.Models.Fenmetor.Press;
using Albelio.Core.Domain.Fenmetor;
using Albelio.Services.Fenmetor.Collection;
using Albelio.Services.Fenmetor.Homepage;
using Albelio.Services.Fenmetor.Project;
using Albelio.Services.Fenmetor.Size;
using Albelio.Services.Media;
using Albelio.Web.Framework.Kendoui;
using Autofac;
using Xunit;

namespace Albelio.Tests
{
    /// <summary>
    /// The shop's admin pages: press clippings, projects, home page banners; collections and sizes (SQL Server)
    /// </summary>
    public class ShopAdminTests
    {
        /// <summary>
        /// Bytes uploaded as banner.png with the image/png type wherever a test needs a picture.
        /// </summary>
        private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAEElEQVR4nGM4wcAARAwQCgAZDgMhfGVi9QAAAABJRU5ErkJggg==");

        /// <summary>Posts a form to an action, as the page does</summary>
        internal static ActionResult Post<T>(string action, string pairs, object id = null, params HttpPostedFileBase[] files) where T : Controller
        {
            using (var scope = Program.BeginRequest())
            {
                var form = new NameValueCollection();
                // Each pair is split at its first '=' and taken as is, with no URL decoding, so
                // values may hold spaces. Empty pieces are skipped, so an empty string posts an
                // empty form, while a piece without '=' throws on Substring(0, -1).
                foreach (var pair in pairs.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                    form.Add(pair.Substring(0, pair.IndexOf('=')), pair.Substring(pair.IndexOf('=') + 1));
                return Program.Post<T>(scope, action, form, id, files);
            }
        }

        /// <summary>
        /// Reads a member of the JSON data by name. An unknown name makes GetProperty return null,
        /// and the call then throws.
        /// </summary>
        internal static object Value(ActionResult result, string name)
        {
            var data = ((JsonResult)result).Data;
            return data.GetType().GetProperty(name).GetValue(data);
        }

        /// <summary>
        /// Runs one call inside its own request scope, disposed once the value is returned, so
        /// later posts see what it saved.
        /// </summary>
        private static T Get<T>(Func<ILifetimeScope, T> get)
        {
            using (var scope = Program.BeginRequest())
                return get(scope);
        }

        /// <summary>
        /// Uploads the PNG and returns the id the upload answers under pictureId.
        /// </summary>
        private static int UploadPicture() =>
            (int)Value(Post<PictureController>("AsyncUpload", "", null, Program.File("banner.png", "image/png", Png)), "pictureId");

        [Fact]
        public void Press_clippings_are_added_with_their_picture_listed_updated_and_deleted_with_it()
        {
            // A text file is refused: the upload answers success false.
            Assert.False((bool)Value(Post<PictureController>("AsyncUpload", "", null, Program.File("notes.txt", "text/plain", new byte[] { 1, 2 })), "success"));
            var picture = UploadPicture();
            Assert.Equal(true, Value(Post<PressController>("Add", $"PictureId={picture}&Title=Albelio in Vogue&PressDate=2026-11-20&DisplayOrder=2"), "Result"));
            Post<PressController>("Add", $"PictureId={UploadPicture()}&Title=Fashion week&PressDate=2026-12-01&DisplayOrder=1");

            // The Index answer wraps the lines in a DataSourceResult, ordered by DisplayOrder, so
            // Fashion week (1) comes before Albelio in Vogue (2).
            var lines = ((List<PressLineModel>)((DataSourceResult)((JsonResult)Post<PressController>("Index", "")).Data).Data);
            Assert.Equal(new[] { "Fashion week", "Albelio in Vogue" }, lines.Select(l => l.Title));
            var vogue = lines[1];
            Assert.Equal(new object[] { picture, new DateTime(2026, 11, 20) }, new object[] { vogue.PictureId, vogue.PressDate });
            // The picture URL ends in the title as a lower-case hyphenated name, here
            // albelio-in-vogue.
            Assert.EndsWith("_albelio-in-vogue.png", vogue.PictureUrl);

            Post<PressController>("Update", $"Id={vogue.Id}&PictureId={picture}&Title=Albelio in Vogue Paris&PressDate=2026-11-21&DisplayOrder=3");
            lines = ((List<PressLineModel>)((DataSourceResult)((JsonResult)Post<PressController>("Index", "")).Data).Data);
            Assert.Equal(new object[] { "Albelio in Vogue Paris", new DateTime(2026, 11, 21), 3, picture },
                new object[] { lines[1].Title, lines[1].PressDate, lines[1].DisplayOrder, lines[1].PictureId });
            // Renaming the clipping renames its picture URL too, to albelio-in-vogue-paris.
            Assert.EndsWith("_albelio-in-vogue-paris.png", lines[1].PictureUrl);

            // Deleting the clipping also deletes its picture, which the picture service then no
            // longer finds.
            Post<PressController>("Delete", "", vogue.Id);
            Assert.Null(Get(s => s.Resolve<IPictureService>().GetPictureById(picture)));
            Assert.Single((List<PressLineModel>)((DataSourceResult)((JsonResult)Post<PressController>("Index", "")).Data).Data);
        }

        [Fact]
        public void Projects_are_added_and_edited_a_form_with_an_empty_required_field_is_refused_and_the_list_keeps_their_bodies()
        {
            // Posting with save=save redirects, and the saved project shows the posted Name as its
            // Title.
            var created = Post<ProjectController>("Create", "Id=0&Name=Bridal styling&SystemName=bridal-styling&Body=Our bridal looks&DisplayOrder=3&Published=true&save=save");
            Assert.IsType<RedirectToRouteResult>(created);
            var project = Get(s => s.Resolve<IProjectService>().GetProjects(0).Single(p => p.SystemName == "bridal-styling"));
            Assert.Equal("Bridal styling", project.Title);

            //a display order is required: the form comes back with its error and nothing is saved
            var refused = (ViewResult)Post<ProjectController>("Create", "Id=0&Name=Orderless&SystemName=orderless&DisplayOrder=&Published=true&save=save");
            // The empty DisplayOrder fails model binding, so the view comes back carrying that
            // field's error.
            Assert.Contains("A value is required.", refused.ViewData.ModelState["DisplayOrder"].Errors.Select(e => e.ErrorMessage));
            Assert.DoesNotContain(Get(s => s.Resolve<IProjectService>().GetProjects(0)), p => p.SystemName == "orderless");

            Post<ProjectController>("Edit", $"Id={project.Id}&Name=Bridal styling&Title=Bridal&SystemName=bridal-styling&Body=Our bridal looks&DisplayOrder=4&Published=false&save=save", project.Id);
            //the list answers the projects without their bodies, which stay saved
            var listed = (IList<Project>)((DataSourceResult)((JsonResult)Post<ProjectController>("List", "")).Data).Data;
            // The list blanks each body, yet the saved project read below still holds its body,
            // along with the edited title, order and published flag.
            Assert.Equal("", listed.Single(p => p.Id == project.Id).Body);
            project = Get(s => s.Resolve<IProjectService>().GetById(project.Id));
            Assert.Equal(new object[] { "Bridal", 4, false, "Our bridal looks" }, new object[] { project.Title, project.DisplayOrder, project.Published, project.Body });
        }

        [Fact]
        public void A_home_page_topic_gets_a_banner_per_viewport_read_by_viewport_and_one_edited()
        {
            var homepage = new Homepage { Name = "New arrivals", Category = 1, Published = true, DisplayOrder = 1 };
            // Inserting a homepage is enough for the topics index to list it with one item slot
            // per viewport, 0 and 2.
            Get(s => { s.Resolve<IHomepageService>().InsertHomepage(homepage); return 0; });
            var topics = (List<Albelio.Admin.Models.Fenmetor.Topics.HomepageTopicModel>)((ViewResult)Get(s => Program.Controller<HomepageTopicController>(s).Index())).Model;
            Assert.Equal(new[] { 0, 2 }, topics.Single(t => t.Id == homepage.Id).Items.Select(i => i.Viewport));

            // One banner per viewport, each with its own uploaded picture.
            foreach (var viewport in new[] { 0, 2 })
                Post<HomepageTopicController>("Insert", $"HomepageId={homepage.Id}&Viewport={viewport}&PictureId={UploadPicture()}&Title=Winter sale&NavigateTo=/sale&DisplayOrder=1");
            // Reads the banners of the homepage for one viewport; the form keys are lower-case
            // here.
            Func<int, List<HomepageTopicItemModel>> read = viewport => (List<HomepageTopicItemModel>)((DataSourceResult)((JsonResult)
                Post<HomepageTopicController>("Read", $"homepageid={homepage.Id}&viewport={viewport}")).Data).Data;
            var mobile = read(0).Single();
            // Viewport 0 pictures are named _home_m_ plus the homepage id, and viewport 2 pictures
            // _home_ plus the id.
            Assert.EndsWith($"_home_m_{homepage.Id}.png", mobile.PictureUrl);
            Assert.EndsWith($"_home_{homepage.Id}.png", read(2).Single().PictureUrl);

            // The update posts no HomepageId or Viewport, yet the banner stays under viewport 0.
            Post<HomepageTopicController>("Update", $"Id={mobile.Id}&Title=Winter sale -30%&NavigateTo=/winter-sale&DisplayOrder=5");
            var edited = read(0).Single();
            Assert.Equal(new object[] { "Winter sale -30%", "/winter-sale", 5 }, new object[] { edited.Title, edited.NavigateTo, edited.DisplayOrder });
            // Only the edited banner changes; the viewport 2 banner keeps its title.
            Assert.Equal("Winter sale", read(2).Single().Title);
        }

        [Fact]
        public void Collections_and_sizes_are_joined_to_their_sql_server_tables()
        {
            using (var scope = Program.BeginRequest())
            {
                // The container resolves both SQL Server backed services and can build both
                // controllers.
                Assert.IsType<CollectionService>(scope.Resolve<ICollectionService>());
                Assert.IsType<SizeService>(scope.Resolve<ISizeService>());
                scope.Resolve<CollectionController>();
                scope.Resolve<SizeController>();
            }
            //the mapping models build (every column's storage found) with the keys the saves and deletes need
            var mapping = new AttributeMappingSource();
            // AttributeMappingSource builds each data context's model from its mapping attributes
            // and fails if a column's storage member is not found.
            var tables = new[] { typeof(CollectionDataContext), typeof(SizeDataContext) }.SelectMany(c => mapping.GetModel(c).GetTables()).ToList();
            // Four tables across the two contexts, compared in name order.
            Assert.Equal(new[] { "dbo.Collection", "dbo.CollectionItem", "dbo.Size", "dbo.Size_Category_Mapping" }, tables.Select(t => t.TableName).OrderBy(n => n));
            // Every table needs identity members, the keys LINQ to SQL uses to update and delete
            // rows.
            Assert.All(tables, t => Assert.NotEmpty(t.RowType.IdentityMembers));
            // The Size1 property maps to the Size column. The Create post that follows must throw
            // with a message naming fileOrServerOrConnection, the connection parameter of LINQ to
            // SQL's DataContext constructor.
            Assert.Equal("Size", tables.Single(t => t.TableName == "dbo.Size").RowType.GetDataMember(typeof(Size).GetProperty("Size1")).MappedName);
            //the size form, posted with the fields its page renders, reaches the service, which stops at SQL Server
            Assert.Contains("fileOrServerOrConnection", Assert.ThrowsAny<Exception>(() => Post<SizeController>("Create", "Id=0&Size1=M&Bust=90&Waist=70&Hip=95&save=save")).Message);
        }
    }
}
