namespace Albelio.Core.Domain.Catalog
{
    /// <summary>
    /// Represents a product category mapping
    /// </summary>
    public partial class ProductCategory : BaseEntity
    {
        public int ProductId { get; set; }

        public int CategoryId { get; set; }

        public virtual Product Product { get; set; }
    }
}
