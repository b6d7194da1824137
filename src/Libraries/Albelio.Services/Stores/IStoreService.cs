using System.Collections.Generic;
using Albelio.Core.Domain.Stores;

namespace Albelio.Services.Stores
{
    /// <summary>
    /// Store service interface
    /// </summary>
    public partial interface IStoreService
    {
        IList<Store> GetAllStores();
    }
}
