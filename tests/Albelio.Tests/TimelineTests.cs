/*
 * Exercises the timeline histories from the admin controller through to the public page.
 * CreateHistory and SaveItem each post through the admin TimeLineController in their own request
 * scope and return the new ids. The tests then read the results through the public
 * ActivitiesHistoryController, or through the timeline service and picture repository. Items are
 * posted as JSON text in the model form field, together with an uploaded picture.
 */
using System.Collections.Specialized;
using System.IO;
using System.Web;
using System.Web.Mvc;
using Albelio.Admin.Models.Timeline;
using Albelio.Core;
using Albelio.Core.Domain.Media;
using Albelio.Core.Data;
using Albelio.Services.Timeline;
using Albelio.Web.Models.TimeLine;
using Autofac;
using Xunit;
using AdminTimeLineController = Albelio.Admin.Controllers.TimeLineController;
using PublicActivitiesHistoryController = Albelio.Web.Controllers.ActivitiesHistoryController;

namespace Albelio.Tests
{
    public class TimelineTests
    {
        /// <summary>
        /// Picture content saved on upload and compared byte for byte with the stored file.
        /// </summary>
        private static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 4, 5, 6 };

        private static int CreateHistory(string title, bool published)
        {
            using (var scope = Program.BeginRequest())
            {
                var model = new TimelineModel { Title = title, Short = title + " short", LanguageId = 1, Published = published };
                // Create is called with an empty form and true, and answers a redirect whose route
                // values carry the new history's id.
                var result = (RedirectToRouteResult)Program.Controller<AdminTimeLineController>(scope, new NameValueCollection()).Create(model, true);
                return (int)result.RouteValues["id"];
            }
        }

        private static int SaveItem(int historyId, string year, bool active, params HttpPostedFileBase[] files)
        {
            using (var scope = Program.BeginRequest())
            {
                // The item goes as JSON text in the model field; bool.ToString gives True or
                // False, hence ToLower to make JSON literals.
                var form = new NameValueCollection
                {
                    ["model"] = "{\"Id\":0,\"TimelineHistoryId\":" + historyId + ",\"Year\":\"" + year + "\",\"Description\":\"In " + year +
                        "\",\"OrderBy\":1,\"IsActive\":" + active.ToString().ToLower() + "}"
                };
                // The action answers the saved item's id as its JSON data.
                return (int)((JsonResult)Program.Controller<AdminTimeLineController>(scope, form, files).AddUpdateTimeLineItem()).Data;
            }
        }

        [Fact]
        public void Public_timeline_shows_the_published_history_with_its_active_items_and_pictures()
        {
            // An unpublished history with an active item, which the public page must not show.
            var hidden = CreateHistory("Hidden history", false);
            SaveItem(hidden, "1990", true, Program.File("h.png", "image/png", Png));
            var shown = CreateHistory("Our history", true);
            // The 2001 picture is uploaded with an empty content type and is still stored; the
            // 2002 item is inactive.
            SaveItem(shown, "2001", true, Program.File("a.png", "", Png));
            SaveItem(shown, "2002", false, Program.File("b.png", "image/png", Png));

            using (var scope = Program.BeginRequest())
            {
                // The public list takes only the published history and keeps only its active
                // items.
                var view = (ViewResult)Program.Controller<PublicActivitiesHistoryController>(scope).List();
                var model = (TimeLineModel)view.Model;
                Assert.Equal("Our history", model.Title);
                var item = Assert.Single(model.TimeLineItems);
                Assert.Equal("2001", item.Year);
                // The item's picture URL, prefixed with ~, maps to the file holding the uploaded
                // bytes.
                Assert.Equal(Png, File.ReadAllBytes(CommonHelper.MapPath("~" + item.UrlPicture)));
            }
        }

        [Fact]
        public void Deleting_a_history_deletes_its_items_and_their_pictures()
        {
            var history = CreateHistory("Deleted history", false);
            var item = SaveItem(history, "1995", true, Program.File("d.png", "image/png", Png));

            using (var scope = Program.BeginRequest())
            {
                var service = scope.Resolve<ITimelineHistoryService>();
                var pictureId = service.GetTimelineItemById(item).PictureId;
                // The uploaded file gave the item a picture record.
                Assert.True(pictureId > 0);

                // Deleting with a model that carries only the id removes the history, its items
                // and their picture records.
                Program.Controller<AdminTimeLineController>(scope).DeleteTimeLineHistory(new TimelineModel { Id = history });

                Assert.Null(service.GetTimelineHistoryById(history));
                Assert.Null(service.GetTimelineItemById(item));
                Assert.Null(scope.Resolve<IRepository<Picture>>().GetById(pictureId));
            }
        }
    }
}
