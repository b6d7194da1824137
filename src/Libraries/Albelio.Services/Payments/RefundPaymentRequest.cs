using Albelio.Core.Domain.Orders;

namespace Albelio.Services.Payments
{
    /// <summary>
    /// Represents a RefundPaymentRequest
    /// </summary>
    public partial class RefundPaymentRequest
    {
        public Order Order { get; set; }
    }
}
