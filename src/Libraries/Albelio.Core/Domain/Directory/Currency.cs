using Albelio.Core.Domain.Localization;

namespace Albelio.Core.Domain.Directory
{
    /// <summary>
    /// Represents a currency
    /// </summary>
    public partial class Currency : BaseEntity, ILocalizedEntity
    {
        public string Name { get; set; }

        public string CurrencyCode { get; set; }

        /// <summary>
        /// Gets or sets the culture its prices are shown in (e.g. "en-US")
        /// </summary>
        public string DisplayLocale { get; set; }

        public bool Published { get; set; }
    }
}
