/*
 * View model of the category navigation: a list of category entries, created empty so a view can
 * iterate it without a null check.
 */
using System.Collections.Generic;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Web.Models.Catalog
{
    public partial class CategoryNavigationModel : BaseAlbelioModel
    {
        public CategoryNavigationModel()
        {
            Categories = new List<CategorySimpleModel>();
        }

        public List<CategorySimpleModel> Categories { get; set; }
    }
}
