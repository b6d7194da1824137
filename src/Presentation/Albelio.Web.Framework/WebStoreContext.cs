/*
 * Picks the current store once and caches it: the first store by DisplayOrder, then by Id.
 */
using System.Linq;
using Albelio.Core;
using Albelio.Core.Data;
using Albelio.Core.Domain.Stores;

namespace Albelio.Web.Framework
{
    /// <summary>
    /// Store context: the program runs one store
    /// </summary>
    public partial class WebStoreContext : IStoreContext
    {
        private readonly IRepository<Store> _storeRepository;
        private Store _cachedStore;

        public WebStoreContext(IRepository<Store> storeRepository)
        {
            this._storeRepository = storeRepository;
        }

        /// <summary>
        /// With no store rows the result is null, which is not cached, so every read queries again.
        /// </summary>
        public virtual Store CurrentStore =>
            _cachedStore ?? (_cachedStore = _storeRepository.Table.OrderBy(s => s.DisplayOrder).ThenBy(s => s.Id).FirstOrDefault());
    }
}
