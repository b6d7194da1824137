/*
 * Language with a culture name, SEO code, published flag and display order.
 */
namespace Albelio.Core.Domain.Localization
{
    /// <summary>
    /// Represents a language
    /// </summary>
    public partial class Language : BaseEntity
    {
        public string Name { get; set; }

        public string LanguageCulture { get; set; }

        public string UniqueSeoCode { get; set; }

        public bool Published { get; set; }

        public int DisplayOrder { get; set; }
    }
}
