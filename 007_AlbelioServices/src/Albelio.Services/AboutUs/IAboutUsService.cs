using System;
using Albelio.Core;
using Albelio.Core.Domain.AboutUs;
using System.Collections.Generic;

namespace Albelio.Services.AboutUs
{
    /// <summary>
    /// Contract for about-us items. The implementation shown publishes an entity event after each
    /// insert, update and delete.
    /// </summary>
    public interface IAboutUsService
    {
        /// <summary>
        /// Deletes an about-us item
        /// </summary>
        /// <param name="newsItem">About-us item</param>
        void DeleteAboutUs(AboutUsItem newsItem);

        /// <summary>
        /// Gets an about-us item
        /// </summary>
        /// <param name="newsId">About-us item identifier</param>
        /// <returns>About-us item</returns>
        AboutUsItem GetAboutUsById(int newsId);
        /// <summary>
        /// Fetches several items in one call; ids with no matching row are left out of the result.
        /// </summary>
        IList<AboutUsItem> GetAboutUsByIds(int[] newsIds);

        /// <summary>
        /// Gets all about-us items
        /// </summary>
        /// <param name="languageId">Language identifier; 0 if you want to get all records</param>
        /// <param name="pageIndex">Page index</param>
        /// <param name="pageSize">Page size</param>
        /// <returns>About-us items</returns>
        IPagedList<AboutUsItem> GetAllAboutUs(int languageId = 0, int storeId = 0, int pageIndex = 0, int pageSize = Int32.MaxValue,
            bool showHidden = false);


        /// <summary>
        /// Inserts an about-us item
        /// </summary>
        /// <param name="news">About-us item</param>
        void InsertAboutUs(AboutUsItem news);

        /// <summary>
        /// Updates the about-us item
        /// </summary>
        /// <param name="news">About-us item</param>
        void UpdateAboutUs(AboutUsItem news);

        /// <summary>
        /// Published items only, returned as view models; languageId 0 means every language.
        /// </summary>
        IList<AboutUsViewModel> GetAllAboutUsPublic(int languageId = 0);   
    }
}
