namespace Albelio.Core.Domain.Common
{
    /// <summary>
    /// Represents a generic attribute of an entity
    /// </summary>
    public partial class GenericAttribute : BaseEntity
    {
        public int EntityId { get; set; }

        public string KeyGroup { get; set; }

        public string Key { get; set; }

        public string Value { get; set; }

        public int StoreId { get; set; }
    }
}
