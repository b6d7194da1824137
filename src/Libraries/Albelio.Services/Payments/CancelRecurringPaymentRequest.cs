using Albelio.Core.Domain.Orders;

namespace Albelio.Services.Payments
{
    /// <summary>
    /// Represents a CancelRecurringPaymentRequest
    /// </summary>
    public partial class CancelRecurringPaymentRequest
    {
        public Order Order { get; set; }
    }
}
