/*
 * Stores a customer's review of a specialist, optionally tied to a consultation, with its text,
 * three optional ratings, an approval flag with an optional approval date, a deleted flag and a
 * creation date.
 */
using System;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.OnlineNutritionists;

namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// Represents a patient's review of a specialist
    /// </summary>
    public partial class CustomerReview : BaseEntity
    {
        public int OnlineNutritionistId { get; set; }

        public virtual OnlineNutritionist OnlineNutritionist { get; set; }

        public int CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        public int? ConsultationId { get; set; }

        public string Content { get; set; }

        /// <summary>
        /// Each of the three ratings may be null on its own, apart from the other two.
        /// </summary>
        public int? OverAllRating { get; set; }

        public int? ConsQuality { get; set; }

        public int? WaitTimeRating { get; set; }

        public bool IsApproved { get; set; }

        public DateTime? DateApproved { get; set; }

        public bool Deleted { get; set; }

        public DateTime DateCreated { get; set; }
    }
}
