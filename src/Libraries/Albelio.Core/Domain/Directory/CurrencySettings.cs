using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Directory
{
    /// <summary>
    /// Currency settings
    /// </summary>
    public class CurrencySettings : ISettings
    {
        /// <summary>
        /// Gets or sets the primary store currency identifier
        /// </summary>
        public int PrimaryStoreCurrencyId { get; set; }
    }
}
