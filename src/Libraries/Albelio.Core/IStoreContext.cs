using Albelio.Core.Domain.Stores;

namespace Albelio.Core
{
    /// <summary>
    /// Store context
    /// </summary>
    public interface IStoreContext
    {
        Store CurrentStore { get; }
    }
}
