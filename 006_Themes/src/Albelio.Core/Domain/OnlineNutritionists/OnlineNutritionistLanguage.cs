/*
 * Links one specialist to one spoken language from the language nomenclator.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Albelio.Core.Domain.Doctors;

namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents a language a specialist speaks
    /// </summary>
    public partial class OnlineNutritionistLanguage : BaseEntity
    {
        public int OnlineNutritionistId { get; set; }

        public virtual OnlineNutritionist OnlineNutritionist { get; set; }

        public int LanguageId { get; set; }

        /// <summary>
        /// The attribute makes LanguageId the key of this navigation, because the property name
        /// LanguageNomenclator does not pair with LanguageId by naming.
        /// </summary>
        [ForeignKey("LanguageId")]
        public virtual LanguageNomenclator LanguageNomenclator { get; set; }
    }
}
