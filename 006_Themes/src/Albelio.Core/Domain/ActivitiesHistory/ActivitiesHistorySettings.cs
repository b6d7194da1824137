using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.ActivitiesHistory
{
    /// <summary>
    /// Activities history settings
    /// </summary>
    public class ActivitiesHistorySettings : ISettings
    {
    }
}
