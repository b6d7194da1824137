/*
 * Scheduled task that refreshes SiCepat destination and origin locations through the shipment
 * service. Each download runs in its own try block, so if destinations fail the error is logged
 * and origins are still attempted. Exceptions are logged at Information level and not rethrown, so
 * the task runner does not see the failure.
 */
using Albelio.Services.Tasks;
using Albelio.Services.Fenmetor.External.Shipping.SiCepat;
using Albelio.Services.Logging;
using System;

namespace Albelio.Services.Fenmetor.ScheduledTask
{
    public class SiCepatUpdateLocations : ITask
    {
        private readonly IShipmentService _sicepatService;
        private readonly ILogger _logger;

        public SiCepatUpdateLocations(IShipmentService sicepatService, ILogger logger)
        {
            _logger = logger;
            _sicepatService = sicepatService;

        }

        public void Execute()
        {
            
            try
            {
                _sicepatService.DownloadDestinations();
             }
            catch (Exception e)
            {
                _logger.Information(string.Format("Schedule Task  [Sicepat] Update Destinations Failed / {0} ", e));
            }
            try
            {
                _sicepatService.DownloadOrigins();
            }
            catch (Exception e)
            {
                _logger.Information(string.Format("Schedule Task [Sicepat] download Origin Failed {0} ", e));
            }
        }
    }
}
