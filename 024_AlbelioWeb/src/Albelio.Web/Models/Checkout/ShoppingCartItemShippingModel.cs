/*
 * Pairs a quantity with the ID of the address it ships to.
 */
namespace Albelio.Web.Models.Checkout
{
    public class ShoppingCartItemShipping
    {
        public int AddressId { get; set; }
        public int Quantity { get; set; }
    }
}
