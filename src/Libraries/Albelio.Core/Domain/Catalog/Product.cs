namespace Albelio.Core.Domain.Catalog
{
    /// <summary>
    /// Represents a product
    /// </summary>
    public partial class Product : BaseEntity
    {
        public string Name { get; set; }

        public bool Published { get; set; }

        public bool Deleted { get; set; }
    }
}
