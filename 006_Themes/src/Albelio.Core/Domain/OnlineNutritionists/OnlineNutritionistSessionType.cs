/*
 * Defines a session (consultation) type that specialists and treatment courses refer to.
 */
using System;

namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents a session (consultation) type
    /// </summary>
    public partial class OnlineNutritionistSessionType : BaseEntity
    {
        public string Name { get; set; }

        public string Details { get; set; }

        /// <summary>
        /// Enabled and Deleted are separate flags, so a type can be enabled yet marked deleted.
        /// </summary>
        public bool Enabled { get; set; }

        public bool Deleted { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }
}
