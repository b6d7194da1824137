using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Customers
{
    /// <summary>
    /// Customer settings
    /// </summary>
    public class CustomerSettings : ISettings
    {
    }
}
