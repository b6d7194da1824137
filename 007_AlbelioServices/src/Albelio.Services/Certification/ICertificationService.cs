/*
 * Declares storage for certification items: lookup by a single id or an id array, a paged listing
 * filtered by language, store and a show-hidden flag, insert, update and delete, and a public
 * listing returned as view models.
 */
using System.Collections.Generic;
using Albelio.Core;
using Albelio.Core.Domain.Certification;

namespace Albelio.Services.Certification
{
    public partial interface ICertificationService
    {
        void DeleteCertification(CertificationItem newsItem);

        CertificationItem GetCertificationById(int newsId);

        IList<CertificationItem> GetCertificationByIds(int[] newsIds);

        IPagedList<CertificationItem> GetAllCertification(int languageId = 0, int storeId = 0,
            int pageIndex = 0, int pageSize = int.MaxValue, bool showHidden = false);

        void InsertCertification(CertificationItem news);

        void UpdateCertification(CertificationItem news);

        IList<CertificationViewModel> GetAllCertificationPublic(int languageId = 0);
    }
}
