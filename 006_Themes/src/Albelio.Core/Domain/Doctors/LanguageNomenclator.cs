using Albelio.Core.Domain.Localization;

namespace Albelio.Core.Domain.Doctors
{
    /// <summary>
    /// Represents a spoken language of the nomenclator
    /// </summary>
    public partial class LanguageNomenclator : BaseEntity, ILocalizedEntity
    {
        public string Name { get; set; }

        public string Code { get; set; }

        public string FlagImageFileName { get; set; }

        public int DisplayOrder { get; set; }
    }
}
