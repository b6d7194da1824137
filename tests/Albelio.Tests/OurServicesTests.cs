/*
 * Inserts three projects, one of them unpublished, and three looks of the first, one of them
 * unpublished, all in one request. A second request then reads them through the services
 * controller: the list, a project's details by system name, and a single look.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Albelio.Services.Fenmetor.Project;
using Albelio.Web.Controllers;
using Albelio.Web.Models.Fenmetor.Project;
using Autofac;
using Xunit;

namespace Albelio.Tests
{
    public class OurServicesTests
    {
        [Fact]
        public void Our_services_list_the_published_projects_and_open_one_and_its_looks_by_their_seo_names()
        {
            using (var scope = Program.BeginRequest())
            {
                var projects = scope.Resolve<IProjectService>();
                var styling = new Project { Name = "Interior styling", Title = "Styling", SystemName = "interior-styling", DisplayOrder = 1, Published = true };
                // Insert sets the project's id, which the items below take as their ProjectId.
                projects.Insert(styling);
                projects.Insert(new Project { Name = "Wardrobe planning", SystemName = "wardrobe-planning", DisplayOrder = 2, Published = true });
                projects.Insert(new Project { Name = "Draft", SystemName = "draft", DisplayOrder = 3, Published = false });
                projects.InsertItem(new ProjectItem { ProjectId = styling.Id, Category = 1, Title = "Bedroom", SystemName = "bedroom", DisplayOrder = 2, Published = true });
                projects.InsertItem(new ProjectItem { ProjectId = styling.Id, Category = 1, Title = "Living room", SystemName = "living-room", DisplayOrder = 1, Published = true });
                projects.InsertItem(new ProjectItem { ProjectId = styling.Id, Category = 1, Title = "Hidden", SystemName = "hidden", Published = false });
            }
            using (var scope = Program.BeginRequest())
            {
                var services = Program.Controller<OurServicesController>(scope);
                var listed = (List<ProjectViewModel>)((ViewResult)services.Index()).Model;
                // The unpublished draft is left out. The two published projects come as 1 then 2,
                // the order of both their insertion and their DisplayOrder.
                Assert.Equal(new[] { "interior-styling", "wardrobe-planning" }, listed.Select(p => p.project.SystemName));

                // The system name matches regardless of case, so "Interior-Styling" finds
                // interior-styling. Looks follow DisplayOrder, so Living room (1) comes before
                // Bedroom (2), and the hidden look is left out. The project is the selected
                // navigation entry.
                var details = (ProjectViewModel)((ViewResult)services.details("Interior-Styling")).Model;
                Assert.Equal(new[] { "Living room", "Bedroom" }, details.Looks.Select(l => l.Title));
                Assert.Equal("interior-styling", details.Navigation.Single(n => n.Selected).Value);
                // An unpublished project answers not found rather than a view.
                Assert.IsType<HttpNotFoundResult>(services.details("draft"));

                // Bedroom is the second of the two published looks, so Counter is 2 of TotalLooks
                // 2. The model carries the project's Title, not its Name.
                var look = (LookViewModel)((ViewResult)services.Look("interior-styling", "bedroom")).Model;
                Assert.Equal(new object[] { "Styling", 2, 2, "bedroom" }, new object[] { look.ProjectTitle, look.Counter, look.TotalLooks, look.Look.Single(l => l.isSelected).SystemName });
            }
        }
    }
}
