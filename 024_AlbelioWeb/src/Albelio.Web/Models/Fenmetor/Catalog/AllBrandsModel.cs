/*
 * Carries an alphabet string alongside a list of brands, each held as a simple category model.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Web.Framework.Mvc;
using Albelio.Web.Models.Catalog;

namespace Albelio.Web.Models.Fenmetor.Catalog
{
    public class AllBrandsViewModel
    {
        /// <summary>
        /// Starts Brands as an empty list, so code can enumerate or add to it without a null check.
        /// </summary>
        public AllBrandsViewModel()
        {
            this.Brands = new List<CategorySimpleModel>();
        }

        public string Alphabet { get; set; }

        public List<CategorySimpleModel> Brands { get; set; }
    }
}
