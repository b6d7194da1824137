namespace Albelio.Core.Domain.Seo
{
    /// <summary>
    /// Marks an entity that has a search engine friendly name (slug)
    /// </summary>
    public partial interface ISlugSupported
    {
    }
}
