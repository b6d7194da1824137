/*
 * Carries only an integer order identifier, labelled through the OrderNumber resource key.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Plugin.Payments.OmniKassa.Models
{
    public class PaymentFailedModel : BaseAlbelioModel
    {
        [AlbelioResourceDisplayName("Plugins.Payments.OmniKassa.OrderNumber")]
        public int OrderId { get; set; }
    }
}
