/*
 * Returns RajaOngkir city data as JSON to GET requests. Each action builds a new ShipmentService
 * from the injected shipping, setting, logger and cache services and returns its results. One
 * action returns all cities; the other returns the cities of one state, reduced to ID and name.
 */
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Fenmetor;
using Albelio.Services.Configuration;
using Albelio.Services.Fenmetor.External.Shipping.RajaOngkir;
using Albelio.Services.Logging;
using Albelio.Services.Localization;
using Albelio.Services.Shipping;
using Albelio.Web.Framework.Controllers;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Albelio.Web.Controllers
{
    public class RajaOngkirController : BasePublicController
    {
        private readonly ILocalizationService _localizationService;
        private readonly IWorkContext _workContext;
        private readonly ICacheManager _cacheManager;
        private readonly IShippingService _shippingService;
        private readonly ISettingService _settingService;
        private readonly ILogger _logger;

        public RajaOngkirController(IShippingService shippingService, ISettingService settingService, ILocalizationService localizationService, ILogger logger, 
            IWorkContext workContext, ICacheManager cacheManager)
        {
            this._localizationService = localizationService;
            this._workContext = workContext;
            this._cacheManager = cacheManager;
            this._logger = logger;
            this._shippingService = shippingService;
            this._settingService = settingService;
        }

        public ActionResult Cities()
        {
            var ship = new ShipmentService(this._shippingService, this._settingService, this._logger, this._cacheManager);
            CityResult cities = ship.Cities();
            // AllowGet is needed because MVC's Json result refuses GET requests by default. Only
            // the results list is sent, not the surrounding response object.
            return Json(cities.rajaongkir.results, JsonRequestBehavior.AllowGet);
        }

        public ActionResult GetCitiesByStateId(string stateId)
        {
            int id = 0;
            // stateId must parse as an integer: "9" passes, while "abc" or an empty value throws
            // ArgumentNullException. The raw string, not the parsed number, is what is passed on.
            if (!int.TryParse(stateId, out id))
                throw new ArgumentNullException("countryId");

            var ship = new ShipmentService(this._shippingService, this._settingService, this._logger, this._cacheManager);
            var result = ship.GetCitiesByStateId(stateId);

            // The projection into anonymous objects means the JSON holds only city_id and
            // city_name for each city.
            var list = result.Select(c => new { c.city_id, c.city_name }).ToList();

            return Json(list, JsonRequestBehavior.AllowGet);
        }
    }
}
