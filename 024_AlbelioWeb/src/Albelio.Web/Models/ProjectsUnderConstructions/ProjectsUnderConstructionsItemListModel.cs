/*
 * Carries a page of project-under-construction view models, together with the id of the language
 * they were loaded in.
 */
#region Using Namespaces

using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Core.Domain.Localization;
using Albelio.Web.Framework.Mvc;

#endregion Using Namespaces

namespace Albelio.Web.Models.ProjectsUnderConstructions
{
    /// <summary>
    /// Represents an ProjectsUnderConstruction list model
    /// </summary>
    public partial class ProjectsUnderConstructionsItemListModel : BaseAlbelioModel
    {
        public ProjectsUnderConstructionsItemListModel()
        {
            // The list is created empty, so a new list model never holds a null collection.
            ProjectsUnderConstructionsItems = new List<ProjectsUnderConstructionViewModel>();
        }
        public int WorkingLanguageId { get; set; }

        public IList<ProjectsUnderConstructionViewModel> ProjectsUnderConstructionsItems { get; set; }
    }
}
