using System.Globalization;
using Albelio.Core;

namespace Albelio.Services.Catalog
{
    /// <summary>
    /// Price formatter: a price in the culture of the working currency ("$25.00"), or with its code where it has none
    /// </summary>
    public partial class PriceFormatter : IPriceFormatter
    {
        private readonly IWorkContext _workContext;

        public PriceFormatter(IWorkContext workContext)
        {
            this._workContext = workContext;
        }

        public virtual string FormatPrice(decimal price, bool showCurrency)
        {
            return FormatPrice(price, showCurrency, false);
        }

        public virtual string FormatPrice(decimal price, bool showCurrency, bool showTax)
        {
            var currency = _workContext.WorkingCurrency;
            if (!showCurrency || currency == null)
                return price.ToString("N");
            if (!string.IsNullOrEmpty(currency.DisplayLocale))
                return price.ToString("C", new CultureInfo(currency.DisplayLocale));
            return string.Format("{0} ({1})", price.ToString("N"), currency.CurrencyCode);
        }
    }
}
