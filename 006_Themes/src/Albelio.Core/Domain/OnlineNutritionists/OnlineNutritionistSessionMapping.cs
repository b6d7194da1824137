/*
 * Assigns a session type to a specialist. The assignment can be enabled or disabled on its own.
 */
using System;

namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents a session type a specialist offers
    /// </summary>
    public partial class OnlineNutritionistSessionMapping : BaseEntity
    {
        public int OnlineNutritionistId { get; set; }

        public int OnlineNutritionistSessionTypeId { get; set; }

        public virtual OnlineNutritionistSessionType OnlineNutritionistSessionType { get; set; }

        /// <summary>
        /// This Enabled belongs to the assignment only. It is separate from the Enabled flag on the
        /// session type itself.
        /// </summary>
        public bool Enabled { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }
}
