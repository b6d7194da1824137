using Albelio.Core;
using Albelio.Core.Domain.Fenmetor;

namespace Albelio.Web.Models.Fenmetor.Checkout
{
    /// <summary>
    /// Lists the shipping options for one cart line, keyed by shopping cart id; the constructor
    /// ensures the list is never null.
    /// </summary>
    public class ShippingPerCartLine
    {
        public ShippingPerCartLine()
        {
            shippingsjson = new System.Collections.Generic.List<ShippingJson>();
        }

        public int ShoppingCartId { get; set; }

        public System.Collections.Generic.List<ShippingJson> shippingsjson { get; set; }

    }
}
