using System;
using Albelio.Core.Infrastructure;
using Albelio.Services.Logging;

namespace Albelio.Services.Helpers
{
    /// <summary>
    /// Runs a call to an outside system: a failure is logged and answered with false, not thrown (a call that
    /// answers nothing: logged and thrown on)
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

        public static void Execute(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exc)
            {
                EngineContext.Current.Resolve<ILogger>().Error(exc.Message, exc);
                throw;
            }
        }
    }
}
