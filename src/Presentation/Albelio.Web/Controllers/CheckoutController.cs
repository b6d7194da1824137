using System.Web.Mvc;
using Albelio.Core;
using Albelio.Services.Orders;
using Albelio.Services.Payments;
using Albelio.Web.Models.Checkout;

namespace Albelio.Web.Controllers
{
    public partial class CheckoutController : BasePublicController
    {
        private readonly IOrderService _orderService;
        private readonly IWorkContext _workContext;
        private readonly IPaymentService _paymentService;
        private readonly IWebHelper _webHelper;

        public CheckoutController(IOrderService orderService, IWorkContext workContext, IPaymentService paymentService, IWebHelper webHelper)
        {
            this._orderService = orderService;
            this._workContext = workContext;
            this._paymentService = paymentService;
            this._webHelper = webHelper;
        }

        /// <summary>
        /// Pays the customer's order kept in the session ("BestellingId"): hands it to its payment method
        /// </summary>
        public virtual ActionResult Pay()
        {
            var order = _orderService.GetOrderById(Session["BestellingId"] as int? ?? 0);
            if (order == null || order.Deleted || order.CustomerId != _workContext.CurrentCustomer.Id)
                return new HttpUnauthorizedResult();

            _paymentService.PostProcessPayment(new PostProcessPaymentRequest { Order = order });

            if (_webHelper.IsRequestBeingRedirected || _webHelper.IsPostBeingDone)
            {
                //redirection or POST has been done in PostProcessPayment
                return new EmptyResult();
            }
            return RedirectToRoute("CheckoutCompleted", new { orderId = order.Id });
        }

        /// <summary>
        /// The page a customer's order ends at (route "CheckoutCompleted", where the payment methods send the customer back)
        /// </summary>
        public virtual ActionResult Completed(int? orderId)
        {
            var order = _orderService.GetOrderById(orderId ?? 0);
            if (order == null || order.Deleted || _workContext.CurrentCustomer == null || order.CustomerId != _workContext.CurrentCustomer.Id)
                return new HttpUnauthorizedResult();

            return View(new CheckoutCompletedModel { OrderId = order.Id });
        }
    }
}
