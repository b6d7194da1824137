using Albelio.Core.Domain.Orders;

namespace Albelio.Services.Orders
{
    /// <summary>
    /// Order service interface
    /// </summary>
    public partial interface IOrderService
    {
        Order GetOrderById(int orderId);

        void UpdateOrder(Order order);
    }
}
