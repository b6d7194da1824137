/*
 * Hands payment operations to the installed IPaymentMethod plug-in named by a request or an order.
 * Each operation finds that plug-in by system name through the plugin finder and throws
 * AlbelioException when it can't be loaded. A zero order total or an order already marked Paid
 * returns before any plug-in is loaded. Active methods are the installed ones whose system names
 * are listed in PaymentSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Core.Plugins;

namespace Albelio.Services.Payments
{
    /// <summary>
    /// Payment service: the payment methods are the installed IPaymentMethod plug-ins
    /// </summary>
    public partial class PaymentService : IPaymentService
    {
        private readonly PaymentSettings _paymentSettings;
        private readonly IPluginFinder _pluginFinder;

        public PaymentService(PaymentSettings paymentSettings, IPluginFinder pluginFinder)
        {
            this._paymentSettings = paymentSettings;
            this._pluginFinder = pluginFinder;
        }

        public virtual IList<IPaymentMethod> LoadActivePaymentMethods(int filterByCustomerId = 0, int storeId = 0, int filterByCountryId = 0)
        {
            // Every installed IPaymentMethod is checked against the settings, and only those named
            // in the active list are returned.
            return _pluginFinder.GetPlugins<IPaymentMethod>()
                .Where(provider => provider.IsPaymentMethodActive(_paymentSettings))
                .ToList();
        }

        public virtual IPaymentMethod LoadPaymentMethodBySystemName(string systemName)
        {
            var descriptor = _pluginFinder.GetPluginDescriptorBySystemName<IPaymentMethod>(systemName);
            // Gives null when no descriptor has that name; the methods below turn null into an
            // exception, or into false.
            return descriptor?.Instance<IPaymentMethod>();
        }

        public virtual ProcessPaymentResult ProcessPayment(ProcessPaymentRequest processPaymentRequest)
        {
            // A zero total needs no payment method, so the result is marked Paid without loading
            // any plug-in, even when the method name is unknown.
            if (processPaymentRequest.OrderTotal == decimal.Zero)
                return new ProcessPaymentResult { NewPaymentStatus = PaymentStatus.Paid };

            var paymentMethod = LoadPaymentMethodBySystemName(processPaymentRequest.PaymentMethodSystemName);
            if (paymentMethod == null)
                throw new AlbelioException("Payment method couldn't be loaded");
            return paymentMethod.ProcessPayment(processPaymentRequest);
        }

        public virtual void PostProcessPayment(PostProcessPaymentRequest postProcessPaymentRequest)
        {
            //already paid or order.OrderTotal == decimal.Zero
            if (postProcessPaymentRequest.Order.PaymentStatus == PaymentStatus.Paid)
                return;

            // Uses the method name stored on the order, not one from a request.
            var paymentMethod = LoadPaymentMethodBySystemName(postProcessPaymentRequest.Order.PaymentMethodSystemName);
            if (paymentMethod == null)
                throw new AlbelioException("Payment method couldn't be loaded");
            paymentMethod.PostProcessPayment(postProcessPaymentRequest);
        }

        public virtual bool CanRePostProcessPayment(Order order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            var paymentMethod = LoadPaymentMethodBySystemName(order.PaymentMethodSystemName);
            // Only redirection methods can be post-processed again; a missing plug-in or any other
            // type gives false before the plug-in is asked.
            if (paymentMethod == null || paymentMethod.PaymentMethodType != PaymentMethodType.Redirection)
                return false;
            return paymentMethod.CanRePostProcessPayment(order);
        }
    }
}
