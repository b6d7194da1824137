using System;
using Albelio.Core.Data;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Logging;

namespace Albelio.Services.Logging
{
    /// <summary>
    /// Logger: one Log row a message
    /// </summary>
    public partial class Logger : ILogger
    {
        private readonly IRepository<Log> _logRepository;

        public Logger(IRepository<Log> logRepository)
        {
            this._logRepository = logRepository;
        }

        public virtual Log InsertLog(LogLevel logLevel, string shortMessage, string fullMessage = "", Customer customer = null)
        {
            var log = new Log
            {
                LogLevel = logLevel, ShortMessage = shortMessage, FullMessage = fullMessage, CustomerId = customer?.Id, CreatedOnUtc = DateTime.UtcNow
            };
            _logRepository.Insert(log);
            return log;
        }
    }
}
