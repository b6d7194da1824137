/*
 * Declares factory methods that turn activities data into view models for lists, single pages and
 * the homepage block.
 */
using System.Collections.Generic;
using Albelio.Core.Domain.Activities;
using Albelio.Web.Models.Activities;

namespace Albelio.Web.Factories
{
    public partial interface IActivitiesModelFactory
    {
        /// <summary>
        /// Returns every published activity as a model, with no paging argument.
        /// </summary>
        IList<ActivitiesModel> GetAllActivitiesPublish();
        /// <summary>
        /// Looks up one published activity model by id.
        /// </summary>
        ActivitiesModel GetActivitiesPulishById(int id);
        /// <summary>
        /// Maps domain activities entities into overview models, so callers supply the entities
        /// themselves.
        /// </summary>
        IEnumerable<ActivitiesModel> PrepareActivitiesOverviewModels(IEnumerable<Albelio.Core.Domain.Activities.Activities> news);
        HomePageActivitiesItemsModel PrepareHomepageActivitiesModels();
    }
}
