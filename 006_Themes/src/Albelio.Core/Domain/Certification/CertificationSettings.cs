using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Certification
{
    /// <summary>
    /// Certification settings
    /// </summary>
    public class CertificationSettings : ISettings
    {
    }
}
