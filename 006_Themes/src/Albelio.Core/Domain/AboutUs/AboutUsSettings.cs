using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.AboutUs
{
    /// <summary>
    /// AboutUs settings
    /// </summary>
    public class AboutUsSettings : ISettings
    {
    }
}
