/*
 * Lets a customer retry the payment of their own order. After checking ownership, it asks the
 * payment service whether the order may be processed again and runs the payment method's
 * post-processing. It then ends with either the response that method already produced or a
 * redirect to the CheckoutCompleted page.
 */
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Services.Orders;
using Albelio.Services.Payments;

namespace Albelio.Web.Controllers
{
    public partial class OrderController : BasePublicController
    {
        private readonly IOrderService _orderService;
        private readonly IPaymentService _paymentService;
        private readonly IWorkContext _workContext;
        private readonly IWebHelper _webHelper;

        public OrderController(IOrderService orderService, IPaymentService paymentService, IWorkContext workContext, IWebHelper webHelper)
        {
            this._orderService = orderService;
            this._paymentService = paymentService;
            this._workContext = workContext;
            this._webHelper = webHelper;
        }

        /// <summary>
        /// The customer completes the payment of a placed order whose redirection payment was left off
        /// </summary>
        [HttpPost]
        public virtual ActionResult RePostPayment(int orderId)
        {
            var order = _orderService.GetOrderById(orderId);
            // A missing order, a deleted order or another customer's order answers 401 before any
            // payment call is made.
            if (order == null || order.Deleted || _workContext.CurrentCustomer.Id != order.CustomerId)
                return new HttpUnauthorizedResult();

            // When the order cannot be processed again, the customer is sent to the completed page
            // without another payment attempt.
            if (!_paymentService.CanRePostProcessPayment(order))
                return RedirectToRoute("CheckoutCompleted", new { orderId = orderId });

            _paymentService.PostProcessPayment(new PostProcessPaymentRequest { Order = order });

            if (_webHelper.IsRequestBeingRedirected || _webHelper.IsPostBeingDone)
            {
                //redirection or POST has been done in PostProcessPayment
                return new EmptyResult();
            }
            return RedirectToRoute("CheckoutCompleted", new { orderId = orderId });
        }
    }
}
