/*
 * Store entity with its name and URL plus the company's address, registration, bank and capital
 * details; it implements ILocalizedEntity.
 */
using Albelio.Core.Domain.Localization;

namespace Albelio.Core.Domain.Stores
{
    /// <summary>
    /// Represents a store
    /// </summary>
    public partial class Store : BaseEntity, ILocalizedEntity
    {
        public string Name { get; set; }

        public string Url { get; set; }

        public bool SslEnabled { get; set; }

        public int DisplayOrder { get; set; }

        public string CompanyAddress { get; set; }

        /// <summary>
        /// Nullable, so it is null when no state or province is set.
        /// </summary>
        public int? CompanyStateProvinceId { get; set; }

        public string RegistryNo { get; set; }

        public string CUI { get; set; }

        public string IBAN { get; set; }

        public string Bank { get; set; }

        /// <summary>
        /// Nullable like CompanyVat, so an unset amount stays distinct from zero.
        /// </summary>
        public decimal? SocialCapital { get; set; }

        public decimal? CompanyVat { get; set; }
    }
}
