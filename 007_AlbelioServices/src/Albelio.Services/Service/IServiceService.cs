/*
 * Declares storage for service items: id and id-array lookup, a paged listing filtered by
 * language, store and a show-hidden flag, insert, update and delete, and a public view-model
 * listing.
 */
using System.Collections.Generic;
using Albelio.Core;
using Albelio.Core.Domain.Service;

namespace Albelio.Services.Service
{
    public partial interface IServiceService
    {
        void DeleteService(ServiceItem newsItem);

        ServiceItem GetServiceById(int newsId);

        IList<ServiceItem> GetServiceByIds(int[] newsIds);

        IPagedList<ServiceItem> GetAllService(int languageId = 0, int storeId = 0,
            int pageIndex = 0, int pageSize = int.MaxValue, bool showHidden = false);

        void InsertService(ServiceItem news);

        void UpdateService(ServiceItem news);

        IList<ServiceViewModel> GetAllServicePublic(int languageId = 0);
    }
}
