using System;

namespace Albelio.Core.Domain.Common
{
    /// <summary>
    /// Represents a chat user: a customer, a specialist or a guest
    /// </summary>
    public partial class ChatUser : BaseEntity
    {
        public string Name { get; set; }

        public Guid CustomerGuid { get; set; }

        public int? CustomerId { get; set; }

        public virtual Customers.Customer Customer { get; set; }
    }
}
