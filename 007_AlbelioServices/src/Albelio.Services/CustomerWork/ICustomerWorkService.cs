/*
 * Declares customer work storage: id lookup, insert, update and delete on the entity, and a paged
 * keyword listing and a published listing that both return view models.
 */
using System.Collections.Generic;
using Albelio.Core.Domain.CustomerWork;
using Albelio.Core;

namespace Albelio.Services.CustomerWork
{
    public partial interface ICustomerWorkService
    {
        /// <summary>
        /// The entity type is fully qualified because inside this namespace the bare name
        /// CustomerWork resolves to the namespace, not the type.
        /// </summary>
        void DeleteCustomerWork(Core.Domain.CustomerWork.CustomerWork item);
        Core.Domain.CustomerWork.CustomerWork GetCustomerWorkById(int id);
        IPagedList<CustomerWorkViewModel> GetAllCustomerWork(string keywork,
            int languageId = 0, int pageIndex = 0, int pageSize = int.MaxValue);

        void InsertCustomerWork(Core.Domain.CustomerWork.CustomerWork model);

        void UpdateCustomerWork(Core.Domain.CustomerWork.CustomerWork model);
        IList<CustomerWorkViewModel> GetAllCustomerWorkPublish(int languageId = 0);
    }
}
