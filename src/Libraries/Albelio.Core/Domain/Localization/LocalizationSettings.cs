using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Localization
{
    /// <summary>
    /// Localization settings
    /// </summary>
    public class LocalizationSettings : ISettings
    {
    }
}
