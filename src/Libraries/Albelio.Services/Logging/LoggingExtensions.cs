using System;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Logging;

namespace Albelio.Services.Logging
{
    public static class LoggingExtensions
    {
        public static void Error(this ILogger logger, string message, Exception exception = null, Customer customer = null)
        {
            logger.InsertLog(LogLevel.Error, message, exception?.ToString() ?? "", customer);
        }
    }
}
