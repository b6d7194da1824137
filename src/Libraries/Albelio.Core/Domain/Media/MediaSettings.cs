using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Media
{
    /// <summary>
    /// Media settings
    /// </summary>
    public class MediaSettings : ISettings
    {
    }
}
