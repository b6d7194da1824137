/*
 * Carries the store, customer, order identity, total and chosen method name into ProcessPayment.
 */
using System;

namespace Albelio.Services.Payments
{
    /// <summary>
    /// Represents a payment info holder
    /// </summary>
    public partial class ProcessPaymentRequest
    {
        public int StoreId { get; set; }

        public int CustomerId { get; set; }

        public Guid OrderGuid { get; set; }

        public decimal OrderTotal { get; set; }

        public string PaymentMethodSystemName { get; set; }
    }
}
