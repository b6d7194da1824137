/*
 * Country with a name, two- and three-letter ISO codes, a published flag and a display order.
 */
using Albelio.Core.Domain.Localization;

namespace Albelio.Core.Domain.Directory
{
    /// <summary>
    /// Represents a country
    /// </summary>
    public partial class Country : BaseEntity, ILocalizedEntity
    {
        public string Name { get; set; }

        public string TwoLetterIsoCode { get; set; }

        public string ThreeLetterIsoCode { get; set; }

        public bool Published { get; set; }

        public int DisplayOrder { get; set; }
    }
}
