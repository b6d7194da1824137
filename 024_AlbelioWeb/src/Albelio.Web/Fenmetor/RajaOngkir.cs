/*
 * Fetches a province's city list from the RajaOngkir starter API and caches it per state. The
 * string overload parses the state id and checks the cache, and on a miss it calls the int
 * overload to download and deserialize the JSON. Only responses with status code 200 are cached;
 * any other result returns null.
 */
using Albelio.Core.Caching;
using Albelio.Core.Domain.Fenmetor;
using results = Albelio.Web.Models.RajaOngkir.City.results;
using System;
using System.Collections.Generic;
using System.Net;
using System.Web.Script.Serialization;

namespace Albelio.Web.Fenmetor
{
    public class RajaOngkir
    {
        private readonly ICacheManager _cacheManager;

        public RajaOngkir(ICacheManager cacheManager)
        {
            _cacheManager = cacheManager;
        }

        public CityResult GetCities(int provinceId)
        {
            var key = "YOUR_RAJAONGKIR_API_KEY";
            var baseApiUrl = "http://api.rajaongkir.com/starter";
            var url = string.Format("{0}/city?province={1}", baseApiUrl, provinceId);

            using (var client = new WebClient())
            {
                // The API key travels as a "key" request header rather than in the query string.
                client.Headers.Add("key", key);
                var json = client.DownloadString(url);

                var serializer = new JavaScriptSerializer();
                var cityResult = serializer.Deserialize<CityResult>(json);
                
                return cityResult;
            }
        }

        public List<results> GetCities(string countryId, string stateId)
        {
            if (string.IsNullOrEmpty(countryId))
                throw new ArgumentNullException("countryId");

            var _stateId = 0;
            if (!int.TryParse(stateId, out _stateId))
                throw new ArgumentNullException("stateId");

            // The key uses the raw stateId text, so "7" and "07" reach the same province but are
            // cached separately.
            var _cacheKeys = string.Format("RAJAONGKIR_CITIES__{0}", stateId);
            CityResult cities;
            var cachedCities = _cacheManager.Get<CityResult>(_cacheKeys);
            if (cachedCities == null)
            {
                cities = GetCities(_stateId);
                if (cities != null && cities.rajaongkir.status.code == 200)
                {
                    // Lifetime is 60 * 18 = 1080, in the cache manager's units.
                    _cacheManager.Set(_cacheKeys, cities, 60 * 18);
                }
                else return null;
            }
            else
            {
                cities = _cacheManager.Get<CityResult>(_cacheKeys);
            }

            return cities.rajaongkir.results;
        }
    }
}
