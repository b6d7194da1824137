using System;
using Albelio.Core.Domain.Catalog;

namespace Albelio.Core.Domain.Orders
{
    /// <summary>
    /// Represents an order item
    /// </summary>
    public partial class OrderItem : BaseEntity
    {
        public Guid OrderItemGuid { get; set; }

        public int OrderId { get; set; }

        public int ProductId { get; set; }

        public int Quantity { get; set; }

        public decimal UnitPriceInclTax { get; set; }

        public decimal PriceInclTax { get; set; }

        public decimal PriceExclTax { get; set; }

        public string AttributesXml { get; set; }

        /// <summary>
        /// Gets or sets the attributes as the customer saw them (e.g. "Size: M")
        /// </summary>
        public string AttributeDescription { get; set; }

        public virtual Order Order { get; set; }

        public virtual Product Product { get; set; }
    }
}
