namespace Albelio.Services.Catalog
{
    /// <summary>
    /// Price formatter interface
    /// </summary>
    public partial interface IPriceFormatter
    {
        string FormatPrice(decimal price, bool showCurrency);
    }
}
