using System;

namespace Albelio.Core.Domain.Customers
{
    /// <summary>
    /// Represents a customer (patient) represented by a legal supervisor, from a date and until a date
    /// </summary>
    public partial class RepresentedCustomer : BaseEntity
    {
        public int LegalSupervisorId { get; set; }

        public int RepresentedCustomerId { get; set; }

        public DateTime StartingFromDateUtc { get; set; }

        public DateTime? UntilDateUtc { get; set; }
    }
}
