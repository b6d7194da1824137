/*
 * Declares storage for main contractor service items: lookup by one id or an id array, a paged
 * listing filtered by language, store and a show-hidden flag, insert, update, delete and a public
 * listing of view models.
 */
using System.Collections.Generic;
using Albelio.Core;
using Albelio.Core.Domain.Service;

namespace Albelio.Services.Service
{
    public partial interface IServiceMainContractorService
    {
        void DeleteService(ServiceMainContractorItem newsItem);

        ServiceMainContractorItem GetServiceById(int newsId);

        IList<ServiceMainContractorItem> GetServiceByIds(int[] newsIds);

        IPagedList<ServiceMainContractorItem> GetAllService(int languageId = 0, int storeId = 0,
            int pageIndex = 0, int pageSize = int.MaxValue, bool showHidden = false);

        void InsertService(ServiceMainContractorItem news);

        void UpdateService(ServiceMainContractorItem news);
        IList<ServiceMainContractorViewModel> GetAllServicePublic(int languageId = 0);
    }
}
