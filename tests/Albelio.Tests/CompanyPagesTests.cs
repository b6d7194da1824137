/*
 * Fills the repositories behind the public company pages directly within one request scope and
 * checks what the public controllers list or show. Rows inserts three rows per type with titles
 * ending in " shown", " hidden" and " other", so each list must keep only the published row of
 * language 1. Titles reads each model item's Title by reflection, whatever the model type. The
 * construction test replaces all construction rows, links one picture, and gives the homepage
 * partial view a minimal context whose request only reports a browser user agent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.AboutUs;
using Albelio.Core.Domain.Certification;
using Albelio.Core.Domain.Construction;
using Albelio.Core.Domain.Introduction;
using Albelio.Core.Domain.Maps;
using Albelio.Core.Domain.OrganizationChart;
using Albelio.Core.Domain.Recruitment;
using Albelio.Core.Domain.Service;
using Albelio.Core.Domain.Strategy;
using Albelio.Web.Controllers;
using Autofac;
using Xunit;

namespace Albelio.Tests
{
    /// <summary>
    /// Public company pages whose rows are prepared by hand, as in a database
    /// </summary>
    public class CompanyPagesTests
    {
        //a published row of the working language (1), an unpublished one and one of another language (2)
        private static void Rows<T>(ILifetimeScope scope, string title, Action<T, int, bool> set) where T : BaseEntity, new()
        {
            // Each tuple gives the language, the published flag and the title suffix.
            foreach (var (language, published, suffix) in new[] { (1, true, " shown"), (1, false, " hidden"), (2, true, " other") })
            {
                var row = new T();
                set(row, language, published);
                // Title is set by reflection after set runs, so the suffix replaces any title set
                // gives. A type without a public Title property makes GetProperty return null, and
                // this line throws.
                typeof(T).GetProperty("Title").SetValue(row, title + suffix);
                // Each row is inserted through the repository for its own type, resolved from the
                // scope.
                scope.Resolve<IRepository<T>>().Insert(row);
            }
        }

        /// <summary>
        /// Treats the view's model as a non-generic sequence and reads each item's Title by
        /// reflection. A model that is not a sequence throws on the cast.
        /// </summary>
        private static IEnumerable<string> Titles(ActionResult result) =>
            ((IEnumerable)((ViewResultBase)result).Model).Cast<object>().Select(m => (string)m.GetType().GetProperty("Title").GetValue(m));

        [Fact]
        public void Information_pages_show_the_published_rows_of_the_working_language()
        {
            using (var scope = Program.BeginRequest())
            {
                Rows<AboutUsItem>(scope, "About", (r, l, p) => { r.LanguageId = l; r.Published = p; });
                Rows<IntroductionItem>(scope, "Intro", (r, l, p) => { r.LanguageId = l; r.Published = p; });
                Rows<CertificationItem>(scope, "Cert", (r, l, p) => { r.LanguageId = l; r.Published = p; r.Short = "s"; });
                Rows<OrganizationChartItem>(scope, "Chart", (r, l, p) => { r.LanguageId = l; r.Published = p; r.Short = "s"; });
                Rows<StrategyItem>(scope, "Strategy", (r, l, p) => { r.LanguageId = l; r.Published = p; r.Short = "s"; });

                // Each list is narrowed to its title prefix, so rows already in these tables do
                // not count; within the prefix only the published row of language 1 may remain.
                Assert.Equal(new[] { "About shown" }, Titles(Program.Controller<AboutUsController>(scope).List()).Where(t => t.StartsWith("About")));
                Assert.Equal(new[] { "Intro shown" }, Titles(Program.Controller<IntroductionController>(scope).List()).Where(t => t.StartsWith("Intro")));
                Assert.Equal(new[] { "Cert shown" }, Titles(Program.Controller<CertificationController>(scope).List()).Where(t => t.StartsWith("Cert")));
                Assert.Equal(new[] { "Chart shown" }, Titles(Program.Controller<OrganizationChartController>(scope).List()).Where(t => t.StartsWith("Chart")));
                Assert.Equal(new[] { "Strategy shown" }, Titles(Program.Controller<StrategyController>(scope).List()).Where(t => t.StartsWith("Strategy")));
            }
        }

        [Fact]
        public void Service_lists_show_the_published_rows_of_the_working_language()
        {
            using (var scope = Program.BeginRequest())
            {
                Rows<ServiceItem>(scope, "Service", (r, l, p) => { r.LanguageId = l; r.Published = p; r.Short = "s"; });
                Rows<ServiceMainContractorItem>(scope, "Main", (r, l, p) => { r.LanguageId = l; r.Published = p; r.Short = "s"; });
                Rows<ServiceGeneralContractorItem>(scope, "General", (r, l, p) => { r.LanguageId = l; r.Published = p; });
                Rows<ServiceMEPContractorItem>(scope, "MEP", (r, l, p) => { r.LanguageId = l; r.Published = p; });

                var services = Program.Controller<ServiceController>(scope);
                // The service lists are compared whole, with no prefix filter, so these tables
                // must hold no other visible rows.
                Assert.Equal(new[] { "Service shown" }, Titles(services.List()));
                Assert.Equal(new[] { "Main shown" }, Titles(services.ListMainContractor()));
                Assert.Equal(new[] { "General shown" }, Titles(services.ListGeneralContractor()));
                Assert.Equal(new[] { "MEP shown" }, Titles(services.ListMEPContractor()));
            }
        }

        [Fact]
        public void Job_openings_list_the_published_ones_and_open_in_detail()
        {
            using (var scope = Program.BeginRequest())
            {
                // Short records the published flag, so the detail check can show that the
                // published row was opened: "short True".
                Rows<RecruitmentItem>(scope, "Job", (r, l, p) => { r.LanguageId = l; r.Published = p; r.Short = "short " + p; });
                var recruitment = Program.Controller<RecruitmentController>(scope);

                var list = (IList<Albelio.Web.Models.Recruitment.RecruitmentItemModel>)((ViewResult)recruitment.List()).Model;
                var job = Assert.Single(list, j => j.Title.StartsWith("Job"));
                Assert.Equal("Job shown", job.Title);
                var detail = (Albelio.Web.Models.Recruitment.RecruitmentItemModel)((ViewResult)recruitment.RecruitmentItem(job.Id)).Model;
                Assert.Equal("short True", detail.Short);
            }
        }

        [Fact]
        public void Completed_constructions_show_the_active_ones_nine_a_page_with_their_pictures()
        {
            using (var scope = Program.BeginRequest())
            {
                var repository = scope.Resolve<IRepository<Constructions>>();
                // All existing constructions are deleted, so the paging below counts only the
                // twelve inserted here.
                foreach (var row in repository.Table.ToList())
                    repository.Delete(row);
                for (var i = 1; i <= 12; i++)
                    repository.Insert(new Constructions { LanguageId = i == 12 ? 2 : 1, Title = "Construction " + i, IsActive = i != 2, DisplayOrder = i });
                // The picture is inserted with "site" as its third argument, and the URL check
                // below expects that in the file name ending "_site.png".
                var picture = scope.Resolve<Albelio.Services.Media.IPictureService>().InsertPicture(new byte[] { 1, 2, 3 }, "image/png", "site");
                var first = repository.Table.First(c => c.Title == "Construction 1");
                scope.Resolve<IRepository<ConstructionsPicturesMapping>>().Insert(new ConstructionsPicturesMapping { ConstructionId = first.Id, PictureId = picture.Id });
                var constructions = Program.Controller<ConstructionController>(scope);

                // At nine a page, page 2 holds only Construction 1. The first page therefore takes
                // rows 11 down to 3 by DisplayOrder, which leaves row 1 last.
                var page2 = (PagedList.IPagedList<Albelio.Web.Models.Construction.ConstructionViewModel>)((ViewResult)constructions.ProjectCompleted(2)).Model;
                Assert.Equal(new[] { "Construction 1" }, page2.Select(c => c.Title));
                Assert.EndsWith("_site.png", page2.First().ImageUrl);
                // The homepage partial view is called with a controller context whose request
                // reports a browser user agent.
                constructions.ControllerContext = new ControllerContext(new BrowserContext(), new System.Web.Routing.RouteData(), constructions);
                var home = (Albelio.Web.Models.Construction.HomePageConstructionItemsModel)((PartialViewResult)constructions.HomepageConstructions()).Model;
                // The homepage must show Constructions 1 and 3 in that order, skipping inactive
                // row 2.
                Assert.Equal(new[] { "Construction 1", "Construction 3" }, home.ConstructionsItems.Select(c => c.Title));
                var detail = (Albelio.Web.Models.Construction.ConstructionViewModel)((ViewResult)constructions.ConstructionsItems(first.Id)).Model;
                // Only Construction 1 has a picture mapping, so its detail holds exactly one
                // image.
                Assert.Single(detail.Images);
            }
        }

        [Fact]
        public void Maps_page_shows_the_published_places()
        {
            using (var scope = Program.BeginRequest())
            {
                scope.Resolve<IRepository<Map>>().Insert(new Map { Name = "Head office", Published = true });
                scope.Resolve<IRepository<Map>>().Insert(new Map { Name = "Closed site", Published = false });

                // The Maps index model is the list of places, from which the unpublished one is
                // left out.
                var places = (IList<Map>)((ViewResult)Program.Controller<MapsController>(scope).Index()).Model;
                Assert.Contains(places, p => p.Name == "Head office");
                Assert.DoesNotContain(places, p => p.Name == "Closed site");
            }
        }

        /// <summary>
        /// Overrides only Request; any other member keeps HttpContextBase's default, which throws
        /// NotImplementedException.
        /// </summary>
        private class BrowserContext : System.Web.HttpContextBase
        {
            public override System.Web.HttpRequestBase Request { get; } = new BrowserRequest();
        }

        /// <summary>
        /// Answers only UserAgent; any other request member throws NotImplementedException from
        /// HttpRequestBase.
        /// </summary>
        private class BrowserRequest : System.Web.HttpRequestBase
        {
            public override string UserAgent => "Mozilla/5.0";
        }
    }
}
