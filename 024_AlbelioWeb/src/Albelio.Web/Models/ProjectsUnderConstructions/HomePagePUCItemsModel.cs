/*
 * Holds the projects under construction shown on the home page and the working language id they
 * were loaded for, and can make a shallow copy of itself.
 */
#region Using Namespaces

using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Core.Domain.Localization;
using Albelio.Web.Framework.Mvc;

#endregion Using Namespaces

namespace Albelio.Web.Models.ProjectsUnderConstructions
{
    public partial class HomePagePUCItemsModel : BaseAlbelioModel, ICloneable
    {
        public HomePagePUCItemsModel()
        {
            // The list is created empty, so a new model can be filled or looped over without a
            // null check.
            ProjectsUnderConstructionsItems = new List<ProjectsUnderConstructionViewModel>();
        }

        public int WorkingLanguageId { get; set; }

        public IList<ProjectsUnderConstructionViewModel> ProjectsUnderConstructionsItems { get; set; }

        /// <summary>
        /// MemberwiseClone shares the ProjectsUnderConstructionsItems list between the clone and
        /// the original; only the field values themselves are copied.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
