using System;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.OnlineNutritionists;

namespace Albelio.Core.Domain.VitalParameters
{
    /// <summary>
    /// Represents a vital parameter a specialist prescribed to a customer, to be measured on some days of a period
    /// </summary>
    public partial class VitalParametersCustomCustomerMap : BaseEntity
    {
        public int CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        public string Name { get; set; }

        public int ValueType { get; set; }

        public string Days { get; set; }

        public DateTime StartMeasurement { get; set; }

        public DateTime EndMeasurement { get; set; }

        public bool State { get; set; }

        public bool AddedToEmail { get; set; }

        public int CreatedById { get; set; }

        public virtual OnlineNutritionist CreatedBy { get; set; }

        public int LastEditedById { get; set; }

        public virtual OnlineNutritionist LastEditedBy { get; set; }

        public DateTime LastEditedAt { get; set; }
    }
}
