/*
 * View model for the pay-now step. It carries the action, controller and route values used to
 * reach payment info, an error code and message, and a gateway endpoint paired with a token.
 */
using Albelio.Web.Framework.Mvc;
using System.Web.Routing;


namespace Albelio.Web.Models.Fenmetor.Checkout
{
    public class PayNow : BaseAlbelioModel
    {
        public string PaymentInfoActionName
        {
            get;
            set;
        }
        public string PaymentInfoControllerName
        {
            get;
            set;
        }
        public RouteValueDictionary PaymentInfoRouteValues
        {
            get;
            set;
        }

        public int error_code { get; set; }
        public string error_message { get; set; }
        public string GatewayEndPoint { get; set; }
        public string Token { get; set; }
    }
}
