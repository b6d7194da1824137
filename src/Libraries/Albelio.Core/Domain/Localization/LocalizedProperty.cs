namespace Albelio.Core.Domain.Localization
{
    /// <summary>
    /// Represents a localized property of an entity
    /// </summary>
    public partial class LocalizedProperty : BaseEntity
    {
        public int EntityId { get; set; }

        public int LanguageId { get; set; }

        public string LocaleKeyGroup { get; set; }

        public string LocaleKey { get; set; }

        public string LocaleValue { get; set; }
    }
}
