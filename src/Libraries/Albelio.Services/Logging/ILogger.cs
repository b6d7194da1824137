/*
 * Declares writing a log entry at a level, with an optional full message and customer, returning
 * the Log.
 */
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Logging;

namespace Albelio.Services.Logging
{
    /// <summary>
    /// Logger interface
    /// </summary>
    public partial interface ILogger
    {
        Log InsertLog(LogLevel logLevel, string shortMessage, string fullMessage = "", Customer customer = null);
    }
}
