/*
 * Declares one factory method that returns a list of organization chart item models.
 */
using System.Collections.Generic;
using Albelio.Web.Models.OrganizationChart;

namespace Albelio.Web.Factories
{
    public partial interface IOrganizationChartModelFactory
    {
        IList<OrganizationChartItemModel> GetAllOrganizationChartItemListModel();
    }
}
