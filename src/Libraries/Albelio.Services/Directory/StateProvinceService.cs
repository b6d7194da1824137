/*
 * Finds states and provinces by id and lists those of one country from their repository, sorted by
 * display order and then by name.
 */
using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Directory;

namespace Albelio.Services.Directory
{
    /// <summary>
    /// State province service
    /// </summary>
    public partial class StateProvinceService : IStateProvinceService
    {
        private readonly IRepository<StateProvince> _stateProvinceRepository;

        public StateProvinceService(IRepository<StateProvince> stateProvinceRepository)
        {
            this._stateProvinceRepository = stateProvinceRepository;
        }

        public virtual StateProvince GetStateProvinceById(int stateProvinceId)
        {
            // Id 0 returns null without a repository call.
            return stateProvinceId == 0 ? null : _stateProvinceRepository.GetById(stateProvinceId);
        }

        public virtual IList<StateProvince> GetStateProvincesByCountryId(int countryId, int languageId = 0, bool showHidden = false)
        {
            // Both conditions run in one query: the country must match, and unpublished entries
            // pass only with showHidden. An unknown country gives an empty list.
            return _stateProvinceRepository.Table.Where(sp => sp.CountryId == countryId && (showHidden || sp.Published))
                .OrderBy(sp => sp.DisplayOrder).ThenBy(sp => sp.Name).ToList();
        }
    }
}
