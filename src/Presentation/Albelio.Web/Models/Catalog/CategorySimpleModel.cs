/*
 * One node of a navigation category tree: its name, SeName and optional product count, with child
 * nodes in SubCategories, which starts as an empty list.
 */
using System.Collections.Generic;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Web.Models.Catalog
{
    public partial class CategorySimpleModel : BaseAlbelioEntityModel
    {
        public CategorySimpleModel()
        {
            SubCategories = new List<CategorySimpleModel>();
        }

        public string Name { get; set; }

        public string SeName { get; set; }

        public int? NumberOfProducts { get; set; }

        public List<CategorySimpleModel> SubCategories { get; set; }
    }
}
