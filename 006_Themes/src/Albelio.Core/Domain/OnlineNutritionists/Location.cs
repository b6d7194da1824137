/*
 * Describes a clinic location with contact details and an enabled flag. It links to specialists
 * through OnlineNutritionistLocation rows.
 */
using System;
using System.Collections.Generic;
using Albelio.Core.Domain.Localization;

namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents a clinic location
    /// </summary>
    public partial class Location : BaseEntity, ILocalizedEntity
    {
        public string Name { get; set; }

        public string Address { get; set; }

        public string PhoneNumber { get; set; }

        public string Schedule { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// ExternalId is nullable, so a location can exist without an external counterpart.
        /// </summary>
        public int? ExternalId { get; set; }

        public DateTime CreatedOnUtc { get; set; }

        /// <summary>
        /// The getter never returns null. On first read, a null backing field is replaced with an
        /// empty List and kept, so callers can Add at once. Assigning null through the setter only
        /// delays this until the next read.
        /// </summary>
        private ICollection<OnlineNutritionistLocation> _onlineNutritionistLocations;
        public virtual ICollection<OnlineNutritionistLocation> OnlineNutritionistLocations
        {
            get { return _onlineNutritionistLocations ?? (_onlineNutritionistLocations = new List<OnlineNutritionistLocation>()); }
            set { _onlineNutritionistLocations = value; }
        }
    }
}
