using Albelio.Core.Domain.Orders;

namespace Albelio.Services.Payments
{
    /// <summary>
    /// Represents a CapturePaymentRequest
    /// </summary>
    public partial class CapturePaymentRequest
    {
        public Order Order { get; set; }
    }
}
