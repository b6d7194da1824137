/*
 * Stores a note on a consultation, with an optional specialist id, note text, a title and a body,
 * a deleted flag and a creation time.
 */
using System;

namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// Represents a note of a consultation
    /// </summary>
    public partial class ConsultationNote : BaseEntity
    {
        public int ConsultationId { get; set; }

        public int? OnlineNutritionistId { get; set; }

        public string Note { get; set; }

        public bool IsDeleted { get; set; }

        public DateTime CreatedOnUtc { get; set; }

        public string Title { get; set; }

        public string Body { get; set; }
    }
}
