/*
 * Postal and contact address. Country and state are optional, held as nullable ids alongside their
 * navigation properties.
 */
using Albelio.Core.Domain.Directory;

namespace Albelio.Core.Domain.Common
{
    /// <summary>
    /// Represents an address
    /// </summary>
    public partial class Address : BaseEntity
    {
        public string FirstName { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// A null CountryId means the address has no country.
        /// </summary>
        public int? CountryId { get; set; }

        public int? StateProvinceId { get; set; }

        public string City { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string ZipPostalCode { get; set; }

        public string PhoneNumber { get; set; }

        public virtual Country Country { get; set; }

        public virtual StateProvince StateProvince { get; set; }
    }
}
