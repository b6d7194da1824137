/*
 * Declares supplier storage: id lookup, insert, update and delete on the entity, plus paged
 * keyword and published listings returned as view models.
 */
using System.Collections.Generic;
using Albelio.Core.Domain.Supplier;
using Albelio.Core;

namespace Albelio.Services.Supplier
{
    public partial interface ISupplierService
    {
        /// <summary>
        /// The entity is fully qualified because the bare name Supplier resolves to this namespace
        /// here.
        /// </summary>
        void DeleteSupplier(Core.Domain.Supplier.Supplier item);
        Core.Domain.Supplier.Supplier GetSupplierById(int id);
        IPagedList<SupplierViewModel> GetAllSupplier(string keywork,
            int languageId = 0, int pageIndex = 0, int pageSize = int.MaxValue);

        void InsertSupplier(Core.Domain.Supplier.Supplier model);

        void UpdateSupplier(Core.Domain.Supplier.Supplier model);
        IList<SupplierViewModel> GetAllSupplierPublish(int languageId = 0);
    }
}
