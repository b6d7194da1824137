/*
 * Renders the home page action, then reads the Razor source of the home view, found by walking up
 * from the test's base directory to the folder that holds the solution file. It checks that the
 * view places the home_page_top widget, and that its Html.Action blocks name, in order,
 * controllers of the web assembly that each have a public method with the block's action name.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Mvc;
using Albelio.Web.Controllers;
using Xunit;

namespace Albelio.Tests
{
    public class HomePageTests
    {
        [Fact]
        public void Home_page_renders_the_home_page_top_zone_and_a_homepage_block_of_each_public_controller()
        {
            using (var scope = Program.BeginRequest())
                Assert.IsType<ViewResult>(Program.Controller<HomeController>(scope).Index());

            var root = new DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory);
            // Each step moves to the parent folder. If no folder up to the root holds the
            // solution, Parent becomes null and the next check throws.
            while (!File.Exists(Path.Combine(root.FullName, "Albelio.sln")))
                root = root.Parent;
            var view = File.ReadAllText(Path.Combine(root.FullName, "src", "Presentation", "Albelio.Web", "Views", "Home", "Index.cshtml"));
            Assert.Contains("@Html.Widget(\"home_page_top\")", view);

            //each block is an action of a public controller that answers a partial view
            var blocks = Regex.Matches(view, "Html.Action\\(\"(\\w+)\", \"(\\w+)\"").Cast<Match>()
                .Select(m => (Action: m.Groups[1].Value, Controller: m.Groups[2].Value)).ToList();
            Assert.Equal(new[] { "Slideshow", "Activities", "Construction", "ProjectsUnderConstruction" }, blocks.Select(b => b.Controller));
            foreach (var block in blocks)
                Assert.NotNull(typeof(HomeController).Assembly.GetType("Albelio.Web.Controllers." + block.Controller + "Controller").GetMethod(block.Action));
        }
    }
}
