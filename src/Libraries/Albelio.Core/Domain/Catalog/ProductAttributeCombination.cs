namespace Albelio.Core.Domain.Catalog
{
    /// <summary>
    /// Represents a product attribute combination (its repository is taken in by the sales reports, which read none of it)
    /// </summary>
    public partial class ProductAttributeCombination : BaseEntity
    {
    }
}
