/*
 * Holds a specialist's medical assistant, linked by OnlineNutritionistId, with contact details and
 * deletion markers.
 */
using System;

namespace Albelio.Core.Domain.MedicalAssistants
{
    /// <summary>
    /// Represents the medical assistant of a specialist
    /// </summary>
    public partial class MedicalAssistant : BaseEntity
    {
        public int OnlineNutritionistId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        /// <summary>
        /// IsDeleted and DeletedOnUtc are independent properties. Setting one does not set the
        /// other.
        /// </summary>
        public bool IsDeleted { get; set; }

        public DateTime CreatedOnUtc { get; set; }

        public DateTime? DeletedOnUtc { get; set; }
    }
}
