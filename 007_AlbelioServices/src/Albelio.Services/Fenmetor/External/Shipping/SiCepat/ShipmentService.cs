/*
 * Serves SiCepat origin and destination lists. The download methods fetch JSON from the customer
 * endpoint with the API key and save it under App_Data, the JSON readers take the array at
 * sicepat.results, and GetAllOrigins and GetAllDestinations keep the parsed lists in the cache
 * manager. The city, district and code lookups all filter the cached destination list with
 * case-insensitive matches. Settings are read once in the constructor, and file access uses
 * HttpContext.Current, so a request context is needed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Caching;
using Albelio.Core.Domain.Fenmetor;
using Albelio.Core.Caching;
using Albelio.Core.Infrastructure;
using Albelio.Services.Configuration;
using Albelio.Services.Logging;
using Albelio.Services.Shipping;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Albelio.Services.Fenmetor.External.Shipping.SiCepat
{
    public class ShipmentService : IShipmentService
    {
        private Setting _setting;
        private readonly IShippingService _shippingService;
        private readonly ISettingService _settingService;
        private readonly ILogger _logger;
        private readonly ICacheManager _cacheManager;

        private bool _isActive;
        /// <summary>
        /// Cache keys for the parsed origin and destination lists; GetAllOrigins and
        /// GetAllDestinations are the only methods here that read or write them.
        /// </summary>
        private string CACHEKEY_ORIGIN = "SiCepat_ORIGIN_LIST";
        private string CACHEKEY_DESTINATION = "SiCepat_DESTINATION_LIST";

        #region Consts
    
        #endregion

        #region Ctor
        public ShipmentService(
            IShippingService shippingService,
            ISettingService settingService,
            ILogger logger,
            ICacheManager cacheManager
            )
        {                  
            this._shippingService = shippingService;
            this._settingService = settingService;
            this._logger = logger;
            this._cacheManager = cacheManager;

            // Settings are loaded once per instance; later setting changes take effect only in a
            // new instance.
            GetSettings();
        }



        #endregion

        #region properties
        public bool isActive
        {
            get { return _isActive; }
        }


       /// <summary>
       /// Picks the sandbox or live URL by useSandbox, which defaults to true when the setting is
       /// unset.
       /// </summary>
       private string GetURL
        {
            get
            {
                if (_setting.useSandbox)
                    return _setting.UrlSandbox;
                else
                    return _setting.UrlLive;
            }
        }

        #endregion

        #region Utilites
  
        private void GetSettings()
        {
            _setting = new Setting();

            _setting.useSandbox = _settingService.GetSettingByKey("sicepatsettings.usesandbox", true, 0, false);
            _setting.KeyPartner = _settingService.GetSettingByKey("sicepatsettings.keypartner", "YOUR_PARTNER_KEY", 0, false);
            _setting.Key = _settingService.GetSettingByKey("sicepatsettings.key", "YOUR_API_KEY", 0, false);
            _setting.EndPointCustomer = _settingService.GetSettingByKey("sicepatsettings.endpointcustomer", "http://api.sicepat.com/customer", 0, false);
            // The service counts as active only when an origin city code has been configured: the
            // default "nvt" returned for a missing key leaves isActive false, and any other value
            // sets it true.
            _setting.OriginCityCode = _settingService.GetSettingByKey("sicepatsettings.origincitycode", "nvt", 0, false);
            if (_setting.OriginCityCode == "nvt")
                _isActive = false;
            else
                _isActive = true;
        }

        /// <summary>
        /// Adds only new keys; a duplicate key keeps its first value and the new one is ignored.
        /// </summary>
        private void addDictionaryItem(ref SortedDictionary<string, string> dict, string key, string val)
        {

            if (!dict.ContainsKey(key))
            {
                dict.Add(key, val);
            }
            else
            {
            }
        }


        #endregion


        #region Origins
        /// <summary>
        /// Download Origins and save to json file in App_Data folder
        /// </summary>
        /// <returns>0=fail,1=success</returns>
        public int DownloadOrigins()
        {
            // Returns 1 once the response is saved and logged, and 0 for a blank response or when
            // writing or logging throws; exceptions from DownloadString are not caught here.
            string actionUrl = string.Format("{0}/origin", _setting.EndPointCustomer);
            string jsonResult = "";
            using (var client = new WebClient())
            {
                // Authenticates with the API key in a header named "api-key".
                client.Headers.Add("api-key", _setting.Key);
                jsonResult = client.DownloadString(actionUrl);
            }
            if (!string.IsNullOrWhiteSpace(jsonResult))
            {
                try
                {
                    System.IO.File.WriteAllText(HttpContext.Current.Server.MapPath("~/App_Data/SiCepatOrigin.json"), jsonResult);
                    _logger.InsertLog(Core.Domain.Logging.LogLevel.Information, "Sicepat: Download Origin Success", DateTime.Now.ToString());
                    return 1;
                }
                catch (Exception ex)
                {
                    _logger.Error("Sicepat: Download Origin Error", ex);
                }
            }
            return 0;
        }
        private List<SiCepatOrigin> GetOriginJson()
        {
            // File.ReadAllText throws if SiCepatOrigin.json is absent, so DownloadOrigins must
            // have run at least once before the first origin lookup.
            string json = System.IO.File.ReadAllText(HttpContext.Current.Server.MapPath("~/App_Data/SiCepatOrigin.json"));

            // Expects a root object with a sicepat property holding a results array; each element
            // maps to one SiCepatOrigin.
            var origins = JObject.Parse(json).SelectToken("sicepat").SelectToken("results").ToObject<List<SiCepatOrigin>>();

            return origins;
        }
        public List<SiCepatOrigin> GetAllOrigins()
        {
            string cacheKey = CACHEKEY_ORIGIN;
            var origins = _cacheManager.Get<List<SiCepatOrigin>>(cacheKey);
            if (origins == null)
            {
                origins = GetOriginJson();
                // A null list is not stored, so the file is read again on the next call.
                if (origins != null)
                    _cacheManager.Set(cacheKey, origins, 1440);
            }
            return origins;
        }
        #endregion

        #region Destinations
        /// <summary>
        /// Download Destinations and save to json file in App_Data folder
        /// </summary>
        /// <returns>0=fail,1=success</returns>
        public int DownloadDestinations()
        {
            string jsonResult = "";
            string actionUrl = string.Format("{0}/destination", _setting.EndPointCustomer);
            using (var client = new WebClient())
            {
                client.Headers.Add("api-key", _setting.Key);
                jsonResult = client.DownloadString(actionUrl);
            }
            if (!string.IsNullOrWhiteSpace(jsonResult))
            {
                try
                {
                    System.IO.File.WriteAllText(HttpContext.Current.Server.MapPath("~/App_Data/SiCepatDestination.json"), jsonResult);
                    _logger.InsertLog(Core.Domain.Logging.LogLevel.Information, "Sicepat: Download Destination Success", DateTime.Now.ToString());
                    return 1;
                }
                catch (Exception ex)
                {
                    _logger.Error("Sicepat: download Destination -> Error | " + ex.Message, ex);
                }
            }
            return 0;
        }
        public List<SiCepatDestination> GetAllDestinations()
        {
            // Supplies GetDestinationJson as the loader for CACHEKEY_DESTINATION with a cache time
            // of 360, against 1440 for origins.
            return _cacheManager.Get(CACHEKEY_DESTINATION, 360, () =>
            {
                return GetDestinationJson();
            });
        }
        private List<SiCepatDestination> GetDestinationJson()
        {
            // A missing destination file triggers DownloadDestinations before the read, and the
            // read that follows expects the file to exist by then.
            if (!System.IO.File.Exists(HttpContext.Current.Server.MapPath("~/App_Data/SiCepatDestination.json")))
                DownloadDestinations();
            string json = System.IO.File.ReadAllText(HttpContext.Current.Server.MapPath("~/App_Data/SiCepatDestination.json"));
            return JObject.Parse(json).SelectToken("sicepat").SelectToken("results").ToObject<List<SiCepatDestination>>();
        }
        public List<SiCepatDestination> GetCities(string province)
        {
            var cacheResult = GetAllDestinations();
            // Province matching ignores case, so "jawa barat" matches "Jawa Barat"; results are
            // sorted by city name, and null is returned only when the cached list is null.
            if (cacheResult != null) return cacheResult.Where(x => x.province.Equals(province, StringComparison.OrdinalIgnoreCase)).OrderBy(y => y.city).ToList();
            return null;
        }
        public List<SiCepatDestination> GetDistrictsByCity(string city)
        {
            var cacheResult = GetAllDestinations();

            // Same pattern keyed on city and sorted by subdistrict, giving the districts of one
            // city.
            if (cacheResult != null) return cacheResult.Where(x => x.city.Equals(city, StringComparison.OrdinalIgnoreCase)).OrderBy(y => y.subdistrict).ToList();
            return null;
        }
        public SiCepatDestination GetCityByCode(string code)
        {
            var cacheResult = GetAllDestinations();
            // Returns the first destination whose destination_code equals code ignoring case, or
            // null when none matches or the list is missing.
            if (cacheResult != null) return cacheResult.FirstOrDefault(x => x.destination_code.Equals(code, StringComparison.OrdinalIgnoreCase));
            return null;
        }
        #endregion
    }
}
