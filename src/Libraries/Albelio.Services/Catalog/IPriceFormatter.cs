namespace Albelio.Services.Catalog
{
    /// <summary>
    /// Price formatter
    /// </summary>
    public partial interface IPriceFormatter
    {
        /// <summary>
        /// Formats a price in the working currency
        /// </summary>
        string FormatPrice(decimal price, bool showCurrency, bool showTax);
    }
}
