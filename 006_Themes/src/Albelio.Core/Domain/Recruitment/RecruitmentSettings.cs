using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Recruitment
{
    /// <summary>
    /// Recruitment settings
    /// </summary>
    public class RecruitmentSettings : ISettings
    {
    }
}
