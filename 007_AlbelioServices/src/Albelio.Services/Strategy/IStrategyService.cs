/*
 * Declares storage for strategy items: id and id-array lookup, a paged listing filtered by
 * language, store and a show-hidden flag, insert, update and delete, and a public view-model
 * listing.
 */
using System.Collections.Generic;
using Albelio.Core;
using Albelio.Core.Domain.Strategy;

namespace Albelio.Services.Strategy
{
    public partial interface IStrategyService
    {
        void DeleteStrategy(StrategyItem newsItem);

        StrategyItem GetStrategyById(int newsId);

        IList<StrategyItem> GetStrategyByIds(int[] newsIds);

        IPagedList<StrategyItem> GetAllStrategy(int languageId = 0, int storeId = 0,
            int pageIndex = 0, int pageSize = int.MaxValue, bool showHidden = false);

        void InsertStrategy(StrategyItem news);

        void UpdateStrategy(StrategyItem news);

        IList<StrategyViewModel> GetAllStrategyPublic(int languageId = 0);
    }
}
