using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Introduction
{
    /// <summary>
    /// Introduction settings
    /// </summary>
    public class IntroductionSettings : ISettings
    {
    }
}
