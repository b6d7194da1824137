/*
 * Declares partner storage: id lookup, insert, update and delete on the entity, plus paged keyword
 * and published listings returned as view models.
 */
using System.Collections.Generic;
using Albelio.Core.Domain.Partner;
using Albelio.Core;

namespace Albelio.Services.Partner
{
    public partial interface IPartnerService
    {
        /// <summary>
        /// The entity is fully qualified because the bare name Partner resolves to this namespace
        /// here.
        /// </summary>
        void DeletePartner(Core.Domain.Partner.Partner item);
        Core.Domain.Partner.Partner GetPartnerById(int id);
        IPagedList<PartnerViewModel> GetAllPartner(string keywork,
            int languageId = 0, int pageIndex = 0, int pageSize = int.MaxValue);

        void InsertPartner(Core.Domain.Partner.Partner model);

        void UpdatePartner(Core.Domain.Partner.Partner model);
        IList<PartnerViewModel> GetAllPartnerPublish(int languageId = 0);
    }
}
