using Albelio.Core.Domain.Orders;

namespace Albelio.Services.Payments
{
    /// <summary>
    /// Represents a VoidPaymentRequest
    /// </summary>
    public partial class VoidPaymentRequest
    {
        public Order Order { get; set; }
    }
}
