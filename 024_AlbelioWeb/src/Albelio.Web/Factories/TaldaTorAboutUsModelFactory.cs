/*
 * Declares the factory method that yields the about-us item models for display.
 */
using System.Collections.Generic;
using Albelio.Web.Models.AboutUs;

namespace Albelio.Web.Factories
{
    public partial interface IAboutUsModelFactory
    {
        /// <summary>
        /// Returns the whole list in one call, with no paging argument.
        /// </summary>
        IList<AboutUsItemModel> GetAllAboutUsItemListModel();
    }
}
