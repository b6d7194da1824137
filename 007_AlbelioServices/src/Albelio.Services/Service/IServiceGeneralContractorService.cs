/*
 * Declares storage for general contractor service items: id and id-array lookup, a filtered paged
 * listing, insert, update, delete and a public view-model listing.
 */
using System.Collections.Generic;
using Albelio.Core;
using Albelio.Core.Domain.Service;

namespace Albelio.Services.Service
{
    public partial interface IServiceGeneralContractorService
    {
        void DeleteService(ServiceGeneralContractorItem newsItem);

        /// <summary>
        /// A single class implementing several of the service interfaces in this namespace must
        /// implement this method explicitly, because their GetServiceById(int) signatures differ
        /// only by return type.
        /// </summary>
        ServiceGeneralContractorItem GetServiceById(int newsId);

        IList<ServiceGeneralContractorItem> GetServiceByIds(int[] newsIds);

        IPagedList<ServiceGeneralContractorItem> GetAllService(int languageId = 0, int storeId = 0,
            int pageIndex = 0, int pageSize = int.MaxValue, bool showHidden = false);

        void InsertService(ServiceGeneralContractorItem news);

        void UpdateService(ServiceGeneralContractorItem news);

        IList<ServiceGeneralContractorViewModel> GetAllServicePublic(int languageId = 0);
    }
}
