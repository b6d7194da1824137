using System.Collections.Generic;
using Albelio.Core.Domain.Directory;

namespace Albelio.Services.Directory
{
    /// <summary>
    /// Currency service
    /// </summary>
    public partial interface ICurrencyService
    {
        Currency GetCurrencyById(int currencyId);

        /// <summary>
        /// Gets the currencies (the published ones unless showHidden)
        /// </summary>
        IList<Currency> GetAllCurrencies(bool showHidden = false, int storeId = 0);
    }
}
