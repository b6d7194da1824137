using System.Collections.Generic;
using System.Threading.Tasks;
using Albelio.Core.Domain.Customers;
using Albelio.Plugin.Misc.Punchout.Models;

namespace Albelio.Plugin.Misc.Punchout.Services
{
    /// <summary>
    /// Puts the ERP's items into the customer's cart
    /// </summary>
    public interface ICartPunchoutService
    {
        Task<List<CartItemResult>> AddCartItemsAsync(Customer customer, List<CartItem> cartItems, int storeId, bool overwrite = false);
    }
}
