/*
 * Declares storage for recruitment items: id and id-array lookup, a paged listing filtered by
 * language, store and a show-hidden flag, insert, update and delete.
 */
using System.Collections.Generic;
using Albelio.Core;
using Albelio.Core.Domain.Recruitment;

namespace Albelio.Services.Recruitment
{
    public partial interface IRecruitmentService
    {
        void DeleteRecruitment(RecruitmentItem newsItem);

        RecruitmentItem GetRecruitmentById(int newsId);

        IList<RecruitmentItem> GetRecruitmentByIds(int[] newsIds);

        IPagedList<RecruitmentItem> GetAllRecruitment(int languageId = 0, int storeId = 0,
            int pageIndex = 0, int pageSize = int.MaxValue, bool showHidden = false);

        void InsertRecruitment(RecruitmentItem news);

        void UpdateRecruitment(RecruitmentItem news);
        /// <summary>
        /// The public listing returns the entities themselves, not view models.
        /// </summary>
        IList<RecruitmentItem> GetAllRecruitmentPublic(int languageId = 0);
    }
}
