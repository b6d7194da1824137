using System;
using Albelio.Core;
using Albelio.Core.Domain.Recruitment;
using System.Collections.Generic;

namespace Albelio.Services.Recruitment
{
    public interface IRecruitmentService
    {
        /// <summary>
        /// Deletes a recruitment item
        /// </summary>
        /// <param name="newsItem">Recruitment item</param>
        void DeleteRecruitment(RecruitmentItem newsItem);

        /// <summary>
        /// Gets a recruitment item
        /// </summary>
        /// <param name="newsId">Recruitment item identifier</param>
        /// <returns>Recruitment item</returns>
        RecruitmentItem GetRecruitmentById(int newsId);
        IList<RecruitmentItem> GetRecruitmentByIds(int[] newsIds);

        /// <summary>
        /// Gets all recruitment items
        /// </summary>
        /// <param name="languageId">Language identifier; 0 if you want to get all records</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>Recruitment items</returns>
        IPagedList<RecruitmentItem> GetAllRecruitment(int languageId = 0, int storeId = 0, int pageIndex = 0, int pageSize = Int32.MaxValue,
            bool showHidden = false);


        /// <summary>
        /// Inserts a recruitment item
        /// </summary>
        /// <param name="news">Recruitment item</param>
        void InsertRecruitment(RecruitmentItem news);

        /// <summary>
        /// Updates the recruitment item
        /// </summary>
        /// <param name="news">Recruitment item</param>
        void UpdateRecruitment(RecruitmentItem news);

        IList<RecruitmentItem> GetAllRecruitmentPublic(int languageId = 0);   
    }
}
