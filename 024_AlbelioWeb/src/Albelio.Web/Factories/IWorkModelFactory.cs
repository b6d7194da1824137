/*
 * Declares three factory methods that yield works models as a list, from Works domain entities, or
 * by integer id.
 */
using System.Collections.Generic;
using Albelio.Core.Domain.Works;
using Albelio.Web.Models.Works;

namespace Albelio.Web.Factories
{
    public partial interface IWorkModelFactory 
    {
        IList<WorksModel> GetAllWorksPublish();

        IEnumerable<WorksModel> PrepareWorkOverviewModels(IEnumerable<Core.Domain.Works.Works> news);

        WorksModel GetWordPulishById(int id);
    }
}
