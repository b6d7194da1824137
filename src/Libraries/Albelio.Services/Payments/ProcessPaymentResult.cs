using System.Collections.Generic;
using Albelio.Core.Domain.Payments;

namespace Albelio.Services.Payments
{
    /// <summary>
    /// ProcessPayment result
    /// </summary>
    public partial class ProcessPaymentResult
    {
        public IList<string> Errors { get; } = new List<string>();

        /// <summary>
        /// Gets a value indicating whether the request has been completed successfully
        /// </summary>
        public bool Success => Errors.Count == 0;

        public void AddError(string error)
        {
            Errors.Add(error);
        }

        /// <summary>
        /// Gets or sets a payment status after processing
        /// </summary>
        public PaymentStatus NewPaymentStatus { get; set; } = PaymentStatus.Pending;
    }
}
