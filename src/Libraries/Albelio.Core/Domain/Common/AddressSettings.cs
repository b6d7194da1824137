using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Common
{
    /// <summary>
    /// Address settings
    /// </summary>
    public class AddressSettings : ISettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether an address has a country
        /// </summary>
        public bool CountryEnabled { get; set; }
    }
}
