namespace Albelio.Core.Domain.Messages
{
    /// <summary>
    /// Represents a category type of inbox messages
    /// </summary>
    public partial class MessageInboxCategoryType : BaseEntity
    {
        public string Name { get; set; }

        public string SystemName { get; set; }

        public int DisplayOrder { get; set; }
    }
}
