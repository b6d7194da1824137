/*
 * Keeps a RajaOngkir city list for the shop. The constructor loads settings, DownloadCities
 * fetches the city JSON with the configured key and writes it to App_Data, and GetAllCities
 * deserializes that file, downloading it first when it is absent. Cities caches the parsed result
 * in the ASP.NET cache for one day, and both city lookups filter its results by province id. Every
 * file and cache access goes through HttpContext.Current, so these methods need a live request
 * context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Caching;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Fenmetor;
using Albelio.Core.Infrastructure;
using Albelio.Services.Configuration;
using Albelio.Services.Logging;
using Albelio.Services.Shipping;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using results = Albelio.Web.Models.RajaOngkir.City.results;

namespace Albelio.Services.Fenmetor.External.Shipping.RajaOngkir
{
    /// <summary>
    /// Connection settings filled by GetSettings from the setting service; each value falls back to
    /// the default passed there when its key is missing.
    /// </summary>
    public class Setting
    {
        public bool Active { get; set; }
        public string Url { get; set; }
        public string Key { get; set; }
        public string androidKey { get; set; }
        public string IOSKey { get; set; }
        public string PackingPackageVolume { get; set; }
    }


    public class ShipmentService : IShipmentService
    {
        private Setting _setting;
        private readonly IShippingService _shippingService;
        private readonly ISettingService _settingService;
        private readonly ILogger _logger;
        private readonly ICacheManager _cacheManager;

        private bool _isActive;

        #region Consts
        private string CACHEKEY_CITIES = "RAJAONGKIR_CITIES_Web";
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

            // Settings are read once here, so a changed setting is seen only by instances created
            // afterwards.
            GetSettings();
        }



        #endregion

        #region properties
        /// <summary>
        /// Mirrors the rajaongkirsettings.Active setting, which is false unless configured.
        /// </summary>
        public bool isActive
        {
            get { return _isActive; }
        }


        private string GetURL
        {
            get
            {
                return _setting.Url;
            }
        }

        #endregion

        #region Utilites
  
        private void GetSettings()
        {
            _setting = new Setting();
            _setting.Active = _settingService.GetSettingByKey("rajaongkirsettings.Active", false, 0, false);
            _setting.Url = _settingService.GetSettingByKey("rajaongkirsettings.url", "http://api.rajaongkir.com/starter", 0, false);
            _setting.Key = _settingService.GetSettingByKey("rajaongkirsettings.key", "YOUR_API_KEY", 0, false);
            _setting.androidKey = _settingService.GetSettingByKey("rajaongkirsettings.androidkey", "", 0, false);
            _setting.IOSKey = _settingService.GetSettingByKey("rajaongkirsettings.ioskey", "", 0, false);

            _isActive = _setting.Active;
        }

        /// <summary>
        /// Adds the pair only when the key is new; for a duplicate key the existing value is kept
        /// and the new one is dropped without notice.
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

        #region Cities

        /// <summary>
        /// Returns 1 after the response is written to App_Data and logged, and 0 when the body is
        /// blank or the write or log throws; errors from DownloadString itself sit outside the try
        /// and reach the caller.
        /// </summary>
        public int DownloadCities()
        {
            string jsonResult = "";
            string actionUrl = string.Format("{0}/city", _setting.Url);
            using (var client = new WebClient())
            {
                // The API key travels in a request header named "key".
                client.Headers.Add("key", _setting.Key);
                jsonResult = client.DownloadString(actionUrl);
            }
            if (!string.IsNullOrWhiteSpace(jsonResult))
            {
                try
                {
                    System.IO.File.WriteAllText(HttpContext.Current.Server.MapPath("~/App_Data/rajaonkircities.json"), jsonResult);
                    _logger.InsertLog(Core.Domain.Logging.LogLevel.Information, "Raja Ongkir: Download cities Success", DateTime.Now.ToString());
                    return 1;
                }
                catch (Exception ex)
                {
                    _logger.Error("Raja Ongkir: Download cities Error", ex);
                }
            }
            return 0;
        }
        private CityResult GetAllCities()
        {
            // The download runs only when the file is missing, so an existing file is reused until
            // a direct DownloadCities call replaces it.
            if (!System.IO.File.Exists(HttpContext.Current.Server.MapPath("~/App_Data/rajaonkircities.json")))
                DownloadCities();
            using (StreamReader reader = new StreamReader(HttpContext.Current.Server.MapPath("~/App_Data/rajaonkircities.json"))) 
            {
                var JsonText = reader.ReadToEnd();
                var jsonSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                return jsonSerializer.Deserialize<CityResult>(JsonText);
            }
        }

        public CityResult Cities()
        {
            CityResult cities;
            if (HttpContext.Current.Cache[CACHEKEY_CITIES] != null)
            {
                cities = (CityResult)HttpContext.Current.Cache[CACHEKEY_CITIES];
            }
            else
            {
                cities = GetAllCities();
                // Absolute expiry one day after insertion with no sliding window, so a newly
                // downloaded file is picked up only after the cached copy expires.
                HttpContext.Current.Cache.Insert(CACHEKEY_CITIES, cities, null /*dependencies*/, DateTime.Now.AddDays(1), System.Web.Caching.Cache.NoSlidingExpiration);
            }
            return cities;
        }
        public List<results> GetCitiesByStateId(string stateId)
        {
            //validation
            int provinceId = 0;
            // Throws ArgumentNullException when stateId is not an integer, e.g. "12a"; otherwise
            // "12" keeps only cities whose province_id is 12.
            if (!int.TryParse(stateId, out provinceId))
                throw new ArgumentNullException("countryId");
            var cityList = Cities();
            return cityList.rajaongkir.results.Where(c => c.province_id == provinceId).ToList();
        }
        /// <summary>
        /// Same province filter as GetCitiesByStateId, but the result list is cached under a key
        /// built from both arguments, e.g. "ID" and "6" give RAJAONGKIR_CITIES_ID_6. countryId must
        /// be non-empty but only shapes the key; it does not filter cities.
        /// </summary>
        public List<results> GetCities(string countryId, string stateId)
        {
            //validation
            if (String.IsNullOrEmpty(countryId))
                throw new ArgumentNullException("countryId");
            int provinceId = 0;
            if (!int.TryParse(stateId, out provinceId))
                throw new ArgumentNullException("countryId");
            string key = string.Format("RAJAONGKIR_CITIES_{0}_{1}", countryId, stateId);

            List<results> cityItems = new List<results>();
            if (HttpContext.Current.Cache[key] != null) { 
                cityItems = (List<results>)HttpContext.Current.Cache[key];
            }
            else { 

                var cityList = Cities();
                cityItems = cityList.rajaongkir.results.Where(c => c.province_id == provinceId).ToList();
                // Each per-province key expires one day after its own insertion, independently of
                // the full list under CACHEKEY_CITIES.
                HttpContext.Current.Cache.Insert(key, cityItems, null, DateTime.Now.AddDays(1), System.Web.Caching.Cache.NoSlidingExpiration);
            }

            return cityItems;
        }
        #endregion
    }
}
