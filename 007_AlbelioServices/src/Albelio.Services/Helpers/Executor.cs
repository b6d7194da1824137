using System;
using Albelio.Core.Infrastructure;
using Albelio.Services.Logging;

namespace Albelio.Services.Helpers
{
    /// <summary>
    /// Runs a call to an outside system: a failure is logged and answered with false, not thrown
    /// </summary>
    public static class Executor
    {
        public static bool Execute(Func<bool> action)
        {
            try
            {
                return action();
            }
            catch (Exception exc)
            {
                EngineContext.Current.Resolve<ILogger>().Error(exc.Message, exc);
                return false;
            }
        }
    }
}
