/*
 * Serves a JSON list of cities, each with its ordered districts, for one province. The flat
 * destination list is read through the cache manager, and the connector ShipmentService that
 * supplies it is built from the injected services inside the cache factory. The rows are then
 * regrouped by city in first-seen order. When no list comes back, the result is a single
 * placeholder entry instead.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Services.Configuration;
using Albelio.Services.Directory;
using Albelio.Services.Localization;
using Albelio.Services.Fenmetor.External.Shipping.ShippingConnector;
using Albelio.Web.Framework;
using Albelio.Services.Logging;
using Albelio.Core.Domain.Logging;
using Albelio.Services.Shipping;
using Albelio.Web.Models.Fenmetor;
using Albelio.Core.Domain.Shipping;
using Albelio.Core.Infrastructure;
using Destination = Albelio.Services.Shipping.Destination;

#endregion
namespace Albelio.Web.Controllers
{
    public class ShippingConnectorController : BasePublicController
    {
        #region Fields


        private readonly ILocalizationService _localizationService;
        private readonly IWorkContext _workContext;
        private readonly ICacheManager _cacheManager;
        private readonly IShippingService _shippingService;
        private readonly ISettingService _settingService;
        private readonly ILogger _logger;
        /// <summary>
        /// Only handed on to the ShipmentService this controller builds; the SiCepat controller
        /// builds its service without a type finder.
        /// </summary>
        private readonly ITypeFinder _typeFinder;
        #endregion
        public ShippingConnectorController(IShippingService shippingService,
            ISettingService settingService,
            ILocalizationService localizationService,
            ILogger logger,
            IWorkContext workContext,
            ICacheManager cacheManager,
            ITypeFinder typeFinder)
        {

            this._localizationService = localizationService;
            this._workContext = workContext;
            this._cacheManager = cacheManager;
            this._logger = logger;
            this._shippingService = shippingService;
            this._settingService = settingService;
            this._typeFinder = typeFinder;
        }

        //available even when navigation is not allowed
        [PublicStoreAllowNavigation(true)]
        public ActionResult GetCitiesByProvinceId(string provinceId, bool addSelectStateItem)
        {
            // The key is formatted before provinceId is checked, and a null or empty id throws
            // ArgumentNullException before any cache or service call.
            string key = string.Format("SHIPPINGCONNECTOR_CITESBYPROVINCE_{0}", provinceId);
            if (string.IsNullOrEmpty(provinceId))
                throw new ArgumentNullException("provinceId");

            // The ShipmentService is created inside the factory, so it is built only when the
            // cache manager invokes the factory.
            List<Destination> stadCities = _cacheManager.Get(key, () =>
            {
                ShipmentService shipment = new ShipmentService(_typeFinder, _shippingService, _settingService, _logger, _cacheManager);
                return shipment.GetCitites(provinceId);
            });

            List<ShippingConnectorLocation> result = new List<ShippingConnectorLocation>();

            // A null list yields one entry whose City is "Select city" and whose Districts are
            // left unset, so the client still receives a one-element array.
            if (stadCities == null)
            {
                result.Add(new ShippingConnectorLocation { City = "Select city" });
            }
            else
            {
                // Enumerable.GroupBy yields keys in order of first appearance, so this keeps one
                // representative row per kota in source order.
                List<Destination> listCity = stadCities.GroupBy(x => x.kota).Select(grp => grp.First()).ToList();
                foreach (var stad in listCity)
                {
                    // The full list is rescanned for each city. For example, rows (kota A,
                    // kecamatan X, id 1), (A, W, 2) and (B, Z, 3) give city A with W/2 then X/1,
                    // then city B with Z/3.
                    List<Kecamatan> destCities = stadCities
                       .Where(s => s.kota == stad.kota)
                       .OrderBy(s => s.kecamatan)
                       .Select(s => new Kecamatan
                       {
                           Code = s.id,
                           District = s.kecamatan
                       }).ToList();

                    result.Add(new ShippingConnectorLocation { City = stad.kota, Districts = destCities });
                }
            }

            return Json(result, JsonRequestBehavior.AllowGet);
        }
    }
}
