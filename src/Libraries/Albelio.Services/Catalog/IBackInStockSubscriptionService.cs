namespace Albelio.Services.Catalog
{
    /// <summary>
    /// Back in stock subscription service
    /// </summary>
    public partial interface IBackInStockSubscriptionService
    {
        /// <summary>
        /// Tells the subscribers of each product that is back in stock, and ends their subscriptions
        /// </summary>
        void SendNotifyMe();
    }
}
