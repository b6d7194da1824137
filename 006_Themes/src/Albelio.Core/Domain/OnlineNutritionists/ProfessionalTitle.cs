/*
 * Defines a localizable professional title that can be switched on or off with Active.
 */
using Albelio.Core.Domain.Localization;

namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents a professional title
    /// </summary>
    public partial class ProfessionalTitle : BaseEntity, ILocalizedEntity
    {
        public string Title { get; set; }

        public bool Active { get; set; }
    }
}
