namespace Albelio.Plugin.Misc.Punchout.Models
{
    /// <summary>
    /// An item of the ERP: the shop's product id or SKU, and the quantity
    /// </summary>
    public class CartItem
    {
        public string ProductId { get; set; }

        public string Sku { get; set; }

        public string Quantity { get; set; }
    }

    public class CartItemResult
    {
        public bool Success { get; set; }

        public string ErrorMessage { get; set; }

        public string ProductId { get; set; }

        public string Sku { get; set; }

        public string ProductName { get; set; }

        public int Quantity { get; set; }
    }
}
