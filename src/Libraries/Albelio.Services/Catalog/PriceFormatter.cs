using System.Globalization;

namespace Albelio.Services.Catalog
{
    /// <summary>
    /// Price formatter: the program keeps no currencies, a price is shown as its amount
    /// </summary>
    public partial class PriceFormatter : IPriceFormatter
    {
        public virtual string FormatPrice(decimal price, bool showCurrency)
        {
            return price.ToString("N2", CultureInfo.InvariantCulture);
        }
    }
}
