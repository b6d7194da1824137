/*
 * Declares the factory methods behind the construction pages: the homepage block, one item by id
 * and the full published list.
 */
using System.Collections.Generic;
using System.Web;
using Albelio.Web.Models.Construction;

namespace Albelio.Web.Factories
{
    public partial interface IConstructionModelFactory
    {
        /// <summary>
        /// Backs the HomepageConstructions partial.
        /// </summary>
        HomePageConstructionItemsModel PrepareHomepageConstructionsModels();
        /// <summary>
        /// Backs the ConstructionsItems detail page.
        /// </summary>
        ConstructionViewModel GetConstructionsPulishById(int id);
        /// <summary>
        /// The controller pages this list, nine items at a time.
        /// </summary>
        IList<ConstructionViewModel> GetAllConstructionPublish();

    }
}
