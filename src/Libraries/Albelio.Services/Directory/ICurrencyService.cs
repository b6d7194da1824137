using Albelio.Core.Domain.Directory;

namespace Albelio.Services.Directory
{
    /// <summary>
    /// Currency service
    /// </summary>
    public partial interface ICurrencyService
    {
        Currency GetCurrencyById(int currencyId);
    }
}
