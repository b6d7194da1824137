namespace Albelio.Core.Domain.Seo
{
    /// <summary>
    /// Represents a search engine friendly name (slug) of an entity
    /// </summary>
    public partial class UrlRecord : BaseEntity
    {
        public int EntityId { get; set; }

        public string EntityName { get; set; }

        public string Slug { get; set; }

        public bool IsActive { get; set; }

        public int LanguageId { get; set; }
    }
}
