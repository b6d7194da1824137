/*
 * Defines a localizable topic (specialty) with an optional external id and picture, an order, and
 * a deleted flag.
 */
using System;
using Albelio.Core.Domain.Localization;

namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents a topic (specialty)
    /// </summary>
    public partial class OnlineNutritionistTopic : BaseEntity, ILocalizedEntity
    {
        public string Name { get; set; }

        public string Details { get; set; }

        /// <summary>
        /// ExternalId and PictureId are nullable, so a topic may have neither.
        /// </summary>
        public int? ExternalId { get; set; }

        public int? PictureId { get; set; }

        public int DisplayOrder { get; set; }

        public bool Deleted { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }
}
