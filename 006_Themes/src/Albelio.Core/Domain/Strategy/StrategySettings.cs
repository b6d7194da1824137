using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Strategy
{
    /// <summary>
    /// Strategy settings
    /// </summary>
    public class StrategySettings : ISettings
    {
    }
}
