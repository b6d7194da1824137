using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.OrganizationChart
{
    /// <summary>
    /// OrganizationChart settings
    /// </summary>
    public class OrganizationChartSettings : ISettings
    {
    }
}
