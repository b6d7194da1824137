/*
 * Holds the one engine for the process; Initialize creates and initializes it on the first call or
 * when forced.
 */
using System.Runtime.CompilerServices;

namespace Albelio.Core.Infrastructure
{
    /// <summary>
    /// Gives access to the singleton engine
    /// </summary>
    public class EngineContext
    {
        /// <summary>
        /// Locks on the type, so concurrent first calls build only one engine.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static IEngine Initialize(bool forceRecreate, IEngine engine = null)
        {
            if (Current == null || forceRecreate)
            {
                Current = engine ?? new AlbelioEngine();
                Current.Initialize();
            }
            return Current;
        }

        public static IEngine Current { get; private set; }
    }
}
