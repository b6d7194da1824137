/*
 * Looks up currencies by id and lists them from the currency repository, ordered by id.
 */
using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Directory;

namespace Albelio.Services.Directory
{
    /// <summary>
    /// Currency service
    /// </summary>
    public partial class CurrencyService : ICurrencyService
    {
        private readonly IRepository<Currency> _currencyRepository;

        public CurrencyService(IRepository<Currency> currencyRepository)
        {
            this._currencyRepository = currencyRepository;
        }

        public virtual Currency GetCurrencyById(int currencyId)
        {
            // Id 0 returns null without a repository call.
            if (currencyId == 0)
                return null;
            return _currencyRepository.GetById(currencyId);
        }

        /// <summary>
        /// The list is ordered by id.
        /// </summary>
        public virtual IList<Currency> GetAllCurrencies(bool showHidden = false, int storeId = 0)
        {
            //currencies are not limited to stores in this program: every store has them all
            return _currencyRepository.Table.Where(c => showHidden || c.Published).OrderBy(c => c.Id).ToList();
        }
    }
}
