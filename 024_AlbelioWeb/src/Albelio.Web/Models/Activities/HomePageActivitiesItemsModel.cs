/*
 * Holds the activities shown on the home page, along with the id of the language they were loaded
 * in, and can make a shallow copy of itself.
 */
#region Using Namespaces

using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Core.Domain.Localization;
using Albelio.Web.Framework.Mvc;

#endregion Using Namespaces

namespace Albelio.Web.Models.Activities
{
    public partial class HomePageActivitiesItemsModel : BaseAlbelioModel, ICloneable
    {
        public HomePageActivitiesItemsModel()
        {
            // The list starts out empty, so a new instance never exposes a null collection.
            ActivitiesItems = new List<ActivitiesModel>();
        }
        public int WorkingLanguageId { get; set; }

        public IList<ActivitiesModel> ActivitiesItems { get; set; }

        /// <summary>
        /// MemberwiseClone copies fields shallowly: the clone and the original share one
        /// ActivitiesItems list, so changes to that list show through both.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
