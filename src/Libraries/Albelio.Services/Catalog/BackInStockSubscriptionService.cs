/*
 * Sends back-in-stock notifications and removes the subscriptions they answer. SendNotifyMe loads
 * the subscriptions whose product now has stock, is published and is not deleted. For each one it
 * sends a message in the customer's language for the subscription's store, then deletes the
 * subscription, so each subscriber is notified once.
 */
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Localization;
using Albelio.Services.Common;
using Albelio.Services.Messages;

namespace Albelio.Services.Catalog
{
    /// <summary>
    /// Back in stock subscription service
    /// </summary>
    public partial class BackInStockSubscriptionService : IBackInStockSubscriptionService
    {
        private readonly IRepository<BackInStockSubscription> _backInStockSubscriptionRepository;
        private readonly IWorkflowMessageService _workflowMessageService;
        private readonly LocalizationSettings _localizationSettings;

        public BackInStockSubscriptionService(IRepository<BackInStockSubscription> backInStockSubscriptionRepository,
            IWorkflowMessageService workflowMessageService, LocalizationSettings localizationSettings)
        {
            this._backInStockSubscriptionRepository = backInStockSubscriptionRepository;
            this._workflowMessageService = workflowMessageService;
            this._localizationSettings = localizationSettings;
        }

        public virtual void SendNotifyMe()
        {
            // ToList runs the query to completion before the loop starts, because the loop deletes
            // from the same repository.
            var subscriptions = _backInStockSubscriptionRepository.Table
                .Where(s => s.Product.StockQuantity > 0 && s.Product.Published && !s.Product.Deleted).ToList();
            foreach (var subscription in subscriptions)
            {
                // Uses the language the customer saved for that store, or else the default admin
                // language. For example, a customer with no attribute for store 2 gets
                // DefaultAdminLanguageId.
                var languageId = subscription.Customer.GetAttribute<int?>(SystemCustomerAttributeNames.LanguageId, subscription.StoreId)
                    ?? _localizationSettings.DefaultAdminLanguageId;
                _workflowMessageService.SendBackInStockNotification(subscription, languageId);
                // Each delete saves separately. If a later iteration fails, the subscriptions
                // handled earlier have already been notified and removed.
                _backInStockSubscriptionRepository.Delete(subscription);
            }
        }
    }
}
