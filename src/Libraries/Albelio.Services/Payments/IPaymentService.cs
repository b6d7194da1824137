using System.Collections.Generic;
using Albelio.Core.Domain.Orders;

namespace Albelio.Services.Payments
{
    /// <summary>
    /// Payment service interface
    /// </summary>
    public partial interface IPaymentService
    {
        /// <summary>
        /// Loads the active payment methods: the installed payment plug-ins named in PaymentSettings.ActivePaymentMethodSystemNames
        /// </summary>
        IList<IPaymentMethod> LoadActivePaymentMethods(int filterByCustomerId = 0, int storeId = 0, int filterByCountryId = 0);

        /// <summary>
        /// Loads an installed payment method by its system name (null where there is none)
        /// </summary>
        IPaymentMethod LoadPaymentMethodBySystemName(string systemName);

        /// <summary>
        /// Process payment (an order of no total is paid)
        /// </summary>
        ProcessPaymentResult ProcessPayment(ProcessPaymentRequest processPaymentRequest);

        /// <summary>
        /// Post process payment (used by payment gateways that require redirecting to a third-party URL)
        /// </summary>
        void PostProcessPayment(PostProcessPaymentRequest postProcessPaymentRequest);

        /// <summary>
        /// Gets a value indicating whether customers can complete a payment after order is placed but not completed (for redirection payment methods)
        /// </summary>
        bool CanRePostProcessPayment(Order order);
    }
}
