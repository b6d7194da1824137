/*
 * State or province belonging to a country, with name, abbreviation and ordering.
 */
using Albelio.Core.Domain.Localization;

namespace Albelio.Core.Domain.Directory
{
    /// <summary>
    /// Represents a state/province
    /// </summary>
    public partial class StateProvince : BaseEntity, ILocalizedEntity
    {
        /// <summary>
        /// The country id is required here, unlike Address.
        /// </summary>
        public int CountryId { get; set; }

        public string Name { get; set; }

        public string Abbreviation { get; set; }

        public bool Published { get; set; }

        public int DisplayOrder { get; set; }
    }
}
