using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Domain.Orders;

namespace Albelio.Services.Orders
{
    public static class ShoppingCartExtensions
    {
        /// <summary>
        /// The items of a cart that belong to a store (carts are not shared between stores)
        /// </summary>
        public static IEnumerable<ShoppingCartItem> LimitPerStore(this IEnumerable<ShoppingCartItem> cart, int storeId)
        {
            return cart.Where(x => x.StoreId == storeId);
        }
    }
}
