using System;

namespace Albelio.Core.Domain.Doctor
{
    /// <summary>
    /// Represents a file uploaded to a consultation
    /// </summary>
    public partial class ConsultationUploadedFile : BaseEntity
    {
        public int ConsultationId { get; set; }

        public int? CustomerId { get; set; }

        public int? DownloadId { get; set; }

        public DateTime CreatedOnUtc { get; set; }

        public string Title { get; set; }
    }
}
