/*
 * Lists every store ordered by DisplayOrder, with Id breaking ties, so stores sharing a display
 * order come back in a stable sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Stores;

namespace Albelio.Services.Stores
{
    /// <summary>
    /// Store service
    /// </summary>
    public partial class StoreService : IStoreService
    {
        private readonly IRepository<Store> _storeRepository;

        public StoreService(IRepository<Store> storeRepository)
        {
            this._storeRepository = storeRepository;
        }

        public virtual IList<Store> GetAllStores()
        {
            return _storeRepository.Table.OrderBy(s => s.DisplayOrder).ThenBy(s => s.Id).ToList();
        }
    }
}
