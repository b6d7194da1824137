/*
 * Catalog product with name, SKU, stock, cost and price, vendor and gift card data. Its gift card
 * type is stored as an integer id.
 */
using System;

namespace Albelio.Core.Domain.Catalog
{
    /// <summary>
    /// Represents a product
    /// </summary>
    public partial class Product : BaseEntity
    {
        public string Name { get; set; }

        public string Sku { get; set; }

        public int StockQuantity { get; set; }

        public decimal ProductCost { get; set; }

        public DateTime CreatedOnUtc { get; set; }

        public bool Published { get; set; }

        public bool Deleted { get; set; }

        public decimal Price { get; set; }

        public int VendorId { get; set; }

        public bool IsGiftCard { get; set; }

        public int GiftCardTypeId { get; set; }

        /// <summary>
        /// The cast accepts any id, even one outside the enum. Id 1 reads as ByQuantity, the same
        /// value as IntangibleGift.
        /// </summary>
        public GiftCardType GiftCardType
        {
            get { return (GiftCardType)this.GiftCardTypeId; }
            set { this.GiftCardTypeId = (int)value; }
        }
    }
}
