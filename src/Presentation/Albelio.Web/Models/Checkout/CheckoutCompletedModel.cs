/*
 * A model whose only own value is the Id of the completed order.
 */
using Albelio.Web.Framework.Mvc;

namespace Albelio.Web.Models.Checkout
{
    public partial class CheckoutCompletedModel : BaseAlbelioModel
    {
        public int OrderId { get; set; }
    }
}
