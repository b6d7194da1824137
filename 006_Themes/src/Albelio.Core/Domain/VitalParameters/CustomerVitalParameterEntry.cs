/*
 * Records one measured value of a vital parameter for a customer, linked by nullable ids to a
 * standard parameter and to a parameter prescribed to the customer, with an optional uploaded
 * file.
 */
using System;
using Albelio.Core.Domain.Media;

namespace Albelio.Core.Domain.VitalParameters
{
    /// <summary>
    /// Represents a value of a vital parameter entered for a customer
    /// </summary>
    public partial class CustomerVitalParameterEntry : BaseEntity
    {
        public int CustomerId { get; set; }

        public int? VitalParameterStandardId { get; set; }

        public virtual VitalParametersStandardNomenclator VitalParameterStandard { get; set; }

        public int? VitalParametersCustomCustomerMapId { get; set; }

        public virtual VitalParametersCustomCustomerMap VitalParametersCustomCustomerMap { get; set; }

        public int? DownloadId { get; set; }

        public virtual Download Download { get; set; }

        /// <summary>
        /// MeasuredOnUtc is the time of the measurement, which can differ from CreatedOnUtc, the
        /// time the row was stored.
        /// </summary>
        public DateTime MeasuredOnUtc { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }
}
