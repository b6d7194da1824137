/*
 * Holds the construction items shown on the home page and the language id they belong to, and can
 * return a shallow copy of itself.
 */
#region Using Namespaces

using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Core.Domain.Localization;
using Albelio.Web.Framework.Mvc;

#endregion Using Namespaces

namespace Albelio.Web.Models.Construction
{
    public partial class HomePageConstructionItemsModel : BaseAlbelioModel, ICloneable
    {
        public HomePageConstructionItemsModel()
        {
            // Starts with an empty list, so the collection is never null on a new instance.
            ConstructionsItems = new List<ConstructionViewModel>();
        }
        public int WorkingLanguageId { get; set; }
        public IList<ConstructionViewModel> ConstructionsItems { get; set; }

        /// <summary>
        /// The copy is shallow: the clone points to the same ConstructionsItems list as the
        /// original, so editing one list edits both.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
