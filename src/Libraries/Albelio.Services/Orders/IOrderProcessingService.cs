using Albelio.Core.Domain.Orders;

namespace Albelio.Services.Orders
{
    /// <summary>
    /// Order processing service interface
    /// </summary>
    public partial interface IOrderProcessingService
    {
        /// <summary>
        /// Gets a value indicating whether order can be marked as paid
        /// </summary>
        bool CanMarkOrderAsPaid(Order order);

        /// <summary>
        /// Marks order as paid
        /// </summary>
        void MarkOrderAsPaid(Order order);
    }
}
