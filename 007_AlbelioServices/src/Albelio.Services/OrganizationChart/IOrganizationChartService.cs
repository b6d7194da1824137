/*
 * Declares storage for organization chart items: id and id-array lookup, a paged listing filtered
 * by language, store and a show-hidden flag, insert, update, delete, and a public view-model
 * listing.
 */
using System.Collections.Generic;
using Albelio.Core;
using Albelio.Core.Domain.OrganizationChart;

namespace Albelio.Services.OrganizationChart
{
    public partial interface IOrganizationChartService
    {
        void DeleteOrganizationChart(OrganizationChartItem newsItem);

        OrganizationChartItem GetOrganizationChartById(int newsId);

        IList<OrganizationChartItem> GetOrganizationChartByIds(int[] newsIds);

        /// <summary>
        /// pageSize defaults to int.MaxValue, so a call without paging arguments asks for the
        /// largest possible page.
        /// </summary>
        IPagedList<OrganizationChartItem> GetAllOrganizationChart(int languageId = 0, int storeId = 0,
            int pageIndex = 0, int pageSize = int.MaxValue, bool showHidden = false);

        void InsertOrganizationChart(OrganizationChartItem news);

        void UpdateOrganizationChart(OrganizationChartItem news);

        IList<OrganizationChartViewModel> GetAllOrganizationChartPublic(int languageId = 0);
    }
}
