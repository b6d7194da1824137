namespace Albelio.Core.Domain.Customers
{
    /// <summary>
    /// Represents a customer's signed GDPR consent document (its file a download)
    /// </summary>
    public partial class GDPRConsentDocument : BaseEntity
    {
        public int CustomerId { get; set; }

        public int DownloadId { get; set; }
    }
}
