/*
 * Contract for listing countries, finding one by id and inserting one.
 */
using System.Collections.Generic;
using Albelio.Core.Domain.Directory;

namespace Albelio.Services.Directory
{
    /// <summary>
    /// Country service interface
    /// </summary>
    public partial interface ICountryService
    {
        /// <summary>
        /// showHidden adds unpublished countries to the list.
        /// </summary>
        IList<Country> GetAllCountries(int languageId = 0, bool showHidden = false);

        Country GetCountryById(int countryId);

        void InsertCountry(Country country);
    }
}
