/*
 * Decides whether a payment plug-in is switched on by looking up its descriptor's SystemName in
 * the settings' list of active method names.
 */
using System;
using System.Linq;
using Albelio.Core.Domain.Payments;

namespace Albelio.Services.Payments
{
    public static class PaymentExtensions
    {
        /// <summary>
        /// Is payment method active?
        /// </summary>
        public static bool IsPaymentMethodActive(this IPaymentMethod paymentMethod, PaymentSettings paymentSettings)
        {
            if (paymentMethod == null)
                throw new ArgumentNullException(nameof(paymentMethod));
            if (paymentSettings == null)
                throw new ArgumentNullException(nameof(paymentSettings));

            // The match ignores case, so "Payments.Manual" and "payments.manual" count as the
            // same; a null list means no method is active.
            return paymentSettings.ActivePaymentMethodSystemNames != null &&
                paymentSettings.ActivePaymentMethodSystemNames.Contains(paymentMethod.PluginDescriptor.SystemName, StringComparer.InvariantCultureIgnoreCase);
        }
    }
}
