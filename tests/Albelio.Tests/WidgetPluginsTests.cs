/*
 * Checks two widget plugins through the widget zones. WidgetsOf asks the public WidgetController
 * which widget controllers render in a zone, and each test compares that with what the plugin's
 * admin configuration and public action give. The categories site map joins home_page_top only
 * once configured there, and then shows the published category tree. The metro carousel is already
 * in that zone with the sample pictures its install saved, and it shows the slides configured for
 * it.
 */
using System.Linq;
using System.Web.Mvc;
using Albelio.Core.Data;
using Albelio.Core.Domain.Catalog;
using Albelio.Plugin.Widgets.MetroCarousel;
using Albelio.Plugin.Widgets.MetroCarousel.Controllers;
using Albelio.Plugin.Widgets.MetroCarousel.Models;
using Albelio.Services.Configuration;
using Albelio.Services.Media;
using Albelio.Web.Controllers;
using Albelio.Web.Models.Catalog;
using Albelio.Web.Models.Cms;
using Autofac;
using obrovex.Albelio.Plugin.Widgets.CategoriesSiteMap.Controllers;
using Xunit;
using SiteMapConfigurationModel = obrovex.Albelio.Plugin.Widgets.CategoriesSiteMap.Models.ConfigurationModel;

namespace Albelio.Tests
{
    public class WidgetPluginsTests
    {
        private static string[] WidgetsOf(string widgetZone)
        {
            using (var scope = Program.BeginRequest())
            {
                var widgets = (PartialViewResult)Program.Controller<WidgetController>(scope).WidgetsByZone(widgetZone);
                // Only the controller names are kept, since they identify each plugin's widget.
                return ((System.Collections.Generic.List<RenderWidgetModel>)widgets.Model).Select(w => w.ControllerName).ToArray();
            }
        }

        [Fact]
        public void Categories_site_map_shows_the_published_category_tree_in_the_zone_it_is_configured_for()
        {
            using (var scope = Program.BeginRequest())
            {
                // Two published top-level categories, a published child of Gift cards and an
                // unpublished one, saved before any widget is asked for.
                var categories = scope.Resolve<IRepository<Category>>();
                var gifts = new Category { Name = "Gift cards", Published = true, DisplayOrder = 1 };
                categories.Insert(gifts);
                categories.Insert(new Category { Name = "Lookbook", Published = true, DisplayOrder = 2 });
                // Uses the Id that gifts holds after its insert as the parent.
                categories.Insert(new Category { Name = "E-gift cards", ParentCategoryId = gifts.Id, Published = true });
                categories.Insert(new Category { Name = "Hidden", Published = false });
            }
            // Before configuration the site map does not render in home_page_top.
            Assert.DoesNotContain("CategoriesSiteMapPublic", WidgetsOf("home_page_top"));

            using (var scope = Program.BeginRequest())
            {
                // Configure saves the zone with an empty custom zone and answers the form again
                // holding it.
                var configured = (ViewResult)Program.Controller<CategoriesSiteMapAdminController>(scope)
                    .Configure(new SiteMapConfigurationModel { WidgetZone = "home_page_top", CustomWidgetZone = "" });
                Assert.Equal("home_page_top", ((SiteMapConfigurationModel)configured.Model).WidgetZone);
            }
            Assert.Contains("CategoriesSiteMapPublic", WidgetsOf("home_page_top"));

            using (var scope = Program.BeginRequest())
            {
                var model = (CategoryNavigationModel)((ViewResult)Program.Controller<CategoriesSiteMapPublicController>(scope).PublicInfo("home_page_top")).Model;
                // Top-level published categories in display order. Hidden is left out, and E-gift
                // cards appears only under Gift cards.
                Assert.Equal(new[] { "Gift cards", "Lookbook" }, model.Categories.Select(c => c.Name));
                Assert.Equal("E-gift cards", Assert.Single(model.Categories[0].SubCategories).Name);
            }
        }

        [Fact]
        public void Metro_carousel_is_installed_with_its_sample_pictures_and_shows_the_configured_slides_in_the_home_page_top_zone()
        {
            // No configuring is needed: the installed carousel already renders in home_page_top.
            Assert.Contains("WidgetsMetroCarousel", WidgetsOf("home_page_top"));
            using (var scope = Program.BeginRequest())
            {
                var installed = scope.Resolve<ISettingService>().LoadSetting<MetroCarouselSettings>();
                var pictureService = scope.Resolve<IPictureService>();
                // The three sample pictures saved at install are stored with the image/pjpeg type.
                Assert.All(new[] { installed.Picture1Id, installed.Picture2Id, installed.Picture3Id },
                    id => Assert.Equal("image/pjpeg", pictureService.GetPictureById(id).MimeType));

                // The third slide is cleared with picture id 0; period and duration are passed as
                // strings.
                Program.Controller<WidgetsMetroCarouselController>(scope).Configure(new ConfigurationModel
                {
                    Picture1Id = installed.Picture1Id, Text1 = "Welcome", Link1 = "/", Picture2Id = installed.Picture2Id, Picture3Id = 0,
                    AutoPlay = true, Period = "4000", Duration = "1000", Effect = "slide", MarkerPosition = "top-left"
                });
            }
            using (var scope = Program.BeginRequest())
            {
                var model = (PublicInfoModel)((ViewResult)Program.Controller<WidgetsMetroCarouselController>(scope).PublicInfo("home_page_top")).Model;
                Assert.Equal("Welcome", model.Text1);
                // Slide pictures are served as thumbnails under /content/images/thumbs/, and the
                // cleared third slide gets an empty URL.
                Assert.StartsWith("/content/images/thumbs/", model.Picture1Url);
                Assert.NotEmpty(model.Picture2Url);
                Assert.Empty(model.Picture3Url);
                Assert.Equal("4000", model.Period);
            }
        }
    }
}
