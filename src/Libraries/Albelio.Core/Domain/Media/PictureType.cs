namespace Albelio.Core.Domain.Media
{
    /// <summary>
    /// Picture type: which default picture stands in where an entity has none
    /// </summary>
    public enum PictureType
    {
        /// <summary>
        /// Entities (products, categories, content items)
        /// </summary>
        Entity = 1,
    }
}
