namespace Albelio.Core.Domain.Common
{
    /// <summary>
    /// Represents a generic attribute of an entity
    /// </summary>
    public partial class GenericAttribute : BaseEntity
    {
        public int EntityId { get; set; }

        /// <summary>
        /// Gets or sets the key group (the entity's type name)
        /// </summary>
        public string KeyGroup { get; set; }

        public string Key { get; set; }

        public string Value { get; set; }

        public int StoreId { get; set; }
    }
}
