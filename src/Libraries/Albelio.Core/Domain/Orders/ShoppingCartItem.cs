/*
 * A line in a customer's cart in one store. The same entity serves both the shopping cart and the
 * wishlist, told apart by ShoppingCartTypeId through the ShoppingCartType wrapper.
 */
using System;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Customers;

namespace Albelio.Core.Domain.Orders
{
    /// <summary>
    /// Represents a shopping cart item
    /// </summary>
    public partial class ShoppingCartItem : BaseEntity
    {
        public int StoreId { get; set; }

        public int ShoppingCartTypeId { get; set; }

        public int CustomerId { get; set; }

        public int ProductId { get; set; }

        public string AttributesXml { get; set; }

        public decimal CustomerEnteredPrice { get; set; }

        public int Quantity { get; set; }

        public DateTime CreatedOnUtc { get; set; }

        public DateTime UpdatedOnUtc { get; set; }

        public ShoppingCartType ShoppingCartType
        {
            // Casts the stored id: 1 gives ShoppingCart and 2 gives Wishlist; any other number
            // casts without error to an unnamed value.
            get { return (ShoppingCartType)this.ShoppingCartTypeId; }
            set { this.ShoppingCartTypeId = (int)value; }
        }

        public virtual Product Product { get; set; }

        public virtual Customer Customer { get; set; }
    }
}
