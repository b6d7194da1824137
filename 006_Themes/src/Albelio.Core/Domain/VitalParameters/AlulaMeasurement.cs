using System;

namespace Albelio.Core.Domain.VitalParameters
{
    /// <summary>
    /// Represents a measurement of a customer received from an outside device
    /// </summary>
    public partial class AlulaMeasurement : BaseEntity
    {
        public int CustomerId { get; set; }

        public Guid MeasurementGuid { get; set; }
    }
}
