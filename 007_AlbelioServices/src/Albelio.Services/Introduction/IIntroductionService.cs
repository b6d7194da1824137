/*
 * Declares storage for introduction items: lookup by one id or an id array, a paged listing
 * filtered by language, store and a show-hidden flag, insert, update and delete, and a public
 * listing returned as view models.
 */
using System.Collections.Generic;
using Albelio.Core;
using Albelio.Core.Domain.Introduction;

namespace Albelio.Services.Introduction
{
    public partial interface IIntroductionService
    {
        void DeleteIntroduction(IntroductionItem newsItem);

        IntroductionItem GetIntroductionById(int newsId);

        IList<IntroductionItem> GetIntroductionByIds(int[] newsIds);

        IPagedList<IntroductionItem> GetAllIntroduction(int languageId = 0, int storeId = 0,
            int pageIndex = 0, int pageSize = int.MaxValue, bool showHidden = false);

        void InsertIntroduction(IntroductionItem news);

        void UpdateIntroduction(IntroductionItem news);

        IList<IntroductionViewModel> GetAllIntroductionPublic(int languageId = 0);
    }
}
