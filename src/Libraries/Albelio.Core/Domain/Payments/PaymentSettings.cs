using System.Collections.Generic;
using Albelio.Core.Configuration;

namespace Albelio.Core.Domain.Payments
{
    /// <summary>
    /// Payment settings
    /// </summary>
    public class PaymentSettings : ISettings
    {
        public PaymentSettings()
        {
            ActivePaymentMethodSystemNames = new List<string>();
        }

        /// <summary>
        /// Gets or sets the system names of the active payment methods
        /// </summary>
        public List<string> ActivePaymentMethodSystemNames { get; set; }
    }
}
