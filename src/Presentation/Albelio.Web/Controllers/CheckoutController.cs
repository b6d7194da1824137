using System.Web.Mvc;
using Albelio.Core;
using Albelio.Services.Orders;
using Albelio.Web.Models.Checkout;

namespace Albelio.Web.Controllers
{
    public partial class CheckoutController : BasePublicController
    {
        private readonly IOrderService _orderService;
        private readonly IWorkContext _workContext;

        public CheckoutController(IOrderService orderService, IWorkContext workContext)
        {
            this._orderService = orderService;
            this._workContext = workContext;
        }

        /// <summary>
        /// The page a customer's order ends at (route "CheckoutCompleted", where the payment methods send the customer back)
        /// </summary>
        public virtual ActionResult Completed(int? orderId)
        {
            var order = _orderService.GetOrderById(orderId ?? 0);
            if (order == null || order.Deleted || order.CustomerId != _workContext.CurrentCustomer.Id)
                return new HttpUnauthorizedResult();

            return View(new CheckoutCompletedModel { OrderId = order.Id });
        }
    }
}
