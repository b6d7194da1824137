using System;
using System.ComponentModel.DataAnnotations.Schema;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Media;

namespace Albelio.Core.Domain.OnlineNutritionists
{
    /// <summary>
    /// Represents a document for one specialist (CustomerId) or, without one, shared with all; Customer is who uploaded it
    /// </summary>
    public partial class OnlineNutritionistDocument : BaseEntity
    {
        public int? CustomerId { get; set; }

        public int UploadedById { get; set; }

        [ForeignKey("UploadedById")]
        public virtual Customer Customer { get; set; }

        public int DownloadId { get; set; }

        public virtual Download Download { get; set; }

        public string DocumentTitle { get; set; }

        public DateTime CreatedOnUtc { get; set; }

        public DateTime? DeletedOnUtc { get; set; }

        public int? DeletedByCustomerId { get; set; }
    }
}
