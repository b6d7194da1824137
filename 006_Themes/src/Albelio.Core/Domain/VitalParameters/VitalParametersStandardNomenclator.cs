/*
 * Describes a localizable standard vital parameter: name, unit, description, an optional interval,
 * a status flag and an external key.
 */
using Albelio.Core.Domain.Localization;

namespace Albelio.Core.Domain.VitalParameters
{
    /// <summary>
    /// Represents a standard vital parameter
    /// </summary>
    public partial class VitalParametersStandardNomenclator : BaseEntity, ILocalizedEntity
    {
        public string Name { get; set; }

        public string MeasureUnit { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Both bounds are nullable, so an entry can lack a minimum, a maximum or both.
        /// </summary>
        public decimal? IntervalMin { get; set; }

        public decimal? IntervalMax { get; set; }

        public bool Status { get; set; }

        public string ExternalKey { get; set; }
    }
}
