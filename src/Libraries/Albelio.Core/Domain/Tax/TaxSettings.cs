using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Tax
{
    /// <summary>
    /// Tax settings
    /// </summary>
    public class TaxSettings : ISettings
    {
    }
}
