/*
 * Keeps the shop's primary country identifier as a setting value.
 */
using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Directory
{
    /// <summary>
    /// Country settings
    /// </summary>
    public partial class CountrySettings : ISettings
    {
        public int PrimaryStoreCountryId { get; set; }
    }
}
