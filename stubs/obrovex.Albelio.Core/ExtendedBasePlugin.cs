// Stand-in for the vendor library obrovex.Albelio.Core (not in the parts, not served), which the
// CategoriesSiteMap plug-in builds on: only the members the plug-in calls. Compiled into the plug-in.
using Albelio.Core;
using Albelio.Core.Plugins;
using Albelio.Services.Stores;

namespace obrovex.Albelio.Core
{
    /// <summary>
    /// Base class of the vendor's plug-ins
    /// </summary>
    public abstract class ExtendedBasePlugin : BasePlugin
    {
        /// <summary>
        /// The store whose settings are used: all stores (0), as on the admin pages of the program
        /// </summary>
        protected int GetActiveStoreScopeConfiguration(IStoreService storeService, IWorkContext workContext)
        {
            return 0;
        }
    }
}
