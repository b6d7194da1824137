/*
 * Declares three factory methods: a homepage projects model, one project view model selected by
 * integer id, and a list of project view models.
 */
using System.Collections.Generic;
using Albelio.Web.Models.ProjectsUnderConstructions;

namespace Albelio.Web.Factories
{
    public partial interface IProjectsUnderConstructionModelFactory 
    {
        HomePagePUCItemsModel PrepareHomepageProjectsUnderConstructionModels();

        ProjectsUnderConstructionViewModel GetProjectsUnderConstructionsPulishById(int id);

        IList<ProjectsUnderConstructionViewModel> GetAllProjectsUnderConstruction();
    }
}
