namespace Albelio.Core.Domain.Orders
{
    /// <summary>
    /// A line of the best sellers report: a product and what its order items sold
    /// </summary>
    public partial class BestsellersReportLine
    {
        public int ProductId { get; set; }

        /// <summary>
        /// Gets or sets the amount sold (excluding tax)
        /// </summary>
        public decimal TotalAmount { get; set; }

        public int TotalQuantity { get; set; }
    }
}
