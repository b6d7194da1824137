/*
 * Reads and inserts countries through their repository; listings are sorted by display order and
 * then by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Directory;

namespace Albelio.Services.Directory
{
    /// <summary>
    /// Country service
    /// </summary>
    public partial class CountryService : ICountryService
    {
        private readonly IRepository<Country> _countryRepository;

        public CountryService(IRepository<Country> countryRepository)
        {
            this._countryRepository = countryRepository;
        }

        public virtual IList<Country> GetAllCountries(int languageId = 0, bool showHidden = false)
        {
            var query = _countryRepository.Table;
            // Unpublished countries are listed only when showHidden is set.
            if (!showHidden)
                query = query.Where(c => c.Published);
            // ThenBy breaks ties in display order, so countries that share an order appear
            // alphabetically.
            return query.OrderBy(c => c.DisplayOrder).ThenBy(c => c.Name).ToList();
        }

        public virtual Country GetCountryById(int countryId)
        {
            // Id 0 returns null without a repository call.
            return countryId == 0 ? null : _countryRepository.GetById(countryId);
        }

        public virtual void InsertCountry(Country country)
        {
            if (country == null)
                throw new ArgumentNullException(nameof(country));
            _countryRepository.Insert(country);
        }
    }
}
