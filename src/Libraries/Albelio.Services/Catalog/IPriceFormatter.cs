namespace Albelio.Services.Catalog
{
    /// <summary>
    /// Price formatter interface
    /// </summary>
    public partial interface IPriceFormatter
    {
        string FormatPrice(decimal price, bool showCurrency);

        /// <summary>
        /// Formats a price in the working currency
        /// </summary>
        string FormatPrice(decimal price, bool showCurrency, bool showTax);
    }
}
