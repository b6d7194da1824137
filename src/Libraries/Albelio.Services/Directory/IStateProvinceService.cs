/*
 * Contract for finding a state or province by id and for listing those of a country.
 */
using System.Collections.Generic;
using Albelio.Core.Domain.Directory;

namespace Albelio.Services.Directory
{
    /// <summary>
    /// State province service interface
    /// </summary>
    public partial interface IStateProvinceService
    {
        StateProvince GetStateProvinceById(int stateProvinceId);

        /// <summary>
        /// Unpublished entries are included only when showHidden is set.
        /// </summary>
        IList<StateProvince> GetStateProvincesByCountryId(int countryId, int languageId = 0, bool showHidden = false);
    }
}
