namespace Albelio.Core.Domain.Orders
{
    /// <summary>
    /// Represents a shopping cart type
    /// </summary>
    public enum ShoppingCartType
    {
        ShoppingCart = 1,
        Wishlist = 2
    }
}
