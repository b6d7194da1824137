using System;
using Albelio.Core.Domain.Customers;

namespace Albelio.Core.Domain.Catalog
{
    /// <summary>
    /// Represents a customer's subscription to be told when a product is back in stock
    /// </summary>
    public partial class BackInStockSubscription : BaseEntity
    {
        public int StoreId { get; set; }

        public int ProductId { get; set; }

        public int CustomerId { get; set; }

        public DateTime CreatedOnUtc { get; set; }

        public virtual Product Product { get; set; }

        public virtual Customer Customer { get; set; }
    }
}
