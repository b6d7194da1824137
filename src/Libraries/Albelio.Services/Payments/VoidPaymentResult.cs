using System.Collections.Generic;

namespace Albelio.Services.Payments
{
    /// <summary>
    /// VoidPayment result
    /// </summary>
    public partial class VoidPaymentResult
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
    }
}
