/*
 * Carries the outcome: success flag, customer message, and the matched order (null when none).
 */
using Albelio.Core.Domain.Orders;

namespace Albelio.Plugin.Payments.IPay
{
    public class IPayProcessResult
    {
        public bool PaymentSuccess { get; set; }
        public string ErrorMessage { get; set; }
        public Order PaymentOrder { get; set; }
    }
}
