/*
 * Carries the construction view models for a page, together with the id of the language they were
 * loaded in.
 */
#region Using Namespaces

using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Core.Domain.Localization;
using Albelio.Web.Framework.Mvc;

#endregion Using Namespaces

namespace Albelio.Web.Models.Construction
{
    /// <summary>
    /// Represents an Construction list model
    /// </summary>
    public partial class ConstructionsItemListModel : BaseAlbelioModel
    {
        /// <summary>
        /// Creating the list here means code can add items or loop over a new model without first
        /// checking for null.
        /// </summary>
        public ConstructionsItemListModel()
        {
            ConstructionsItems = new List<ConstructionViewModel>();
        }
        public int WorkingLanguageId { get; set; }

        public IList<ConstructionViewModel> ConstructionsItems { get; set; }
    }
}
