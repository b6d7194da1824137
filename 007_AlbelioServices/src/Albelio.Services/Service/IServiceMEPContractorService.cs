/*
 * Declares storage for MEP contractor service items: lookup by one id or an id array, a paged
 * listing filtered by language, store and a show-hidden flag, insert, update, delete and a public
 * listing of view models.
 */
using System.Collections.Generic;
using Albelio.Core;
using Albelio.Core.Domain.Service;

namespace Albelio.Services.Service
{
    public partial interface IServiceMEPContractorService
    {
        void DeleteService(ServiceMEPContractorItem newsItem);

        ServiceMEPContractorItem GetServiceById(int newsId);

        IList<ServiceMEPContractorItem> GetServiceByIds(int[] newsIds);

        IPagedList<ServiceMEPContractorItem> GetAllService(int languageId = 0, int storeId = 0,
            int pageIndex = 0, int pageSize = int.MaxValue, bool showHidden = false);

        void InsertService(ServiceMEPContractorItem news);

        void UpdateService(ServiceMEPContractorItem news);

        IList<ServiceMEPContractorViewModel> GetAllServicePublic(int languageId = 0);
    }
}
