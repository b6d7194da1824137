using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Service
{
    /// <summary>
    /// Service settings
    /// </summary>
    public class ServiceSettings : ISettings
    {
    }
}
