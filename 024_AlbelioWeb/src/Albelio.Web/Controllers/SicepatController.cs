/*
 * Exposes SiCepat destination lookups for storefront dropdowns by reshaping flat destination rows
 * (province, city, subdistrict, destination_code). Each action builds a SiCepat ShipmentService
 * from the injected shipping, setting, logger and cache services when it needs data. The two
 * lookups that go through the cache manager return JSON option lists with optional placeholder
 * rows. The other city actions rebuild their data on every request, returning either nested
 * city/district JSON or SelectListItems for a partial view. Every action that takes an id throws
 * ArgumentNullException when that id is null or empty.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Data;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Fenmetor;
using Albelio.Core.Domain.Shipping;
using Albelio.Services.Catalog;
using Albelio.Services.Configuration;
using Albelio.Services.Customers;
using Albelio.Services.Fenmetor.External.Shipping.SiCepat;
using Albelio.Services.Localization;
using Albelio.Services.Logging;
using Albelio.Services.Messages;
using Albelio.Services.Orders;
using Albelio.Services.Shipping;
using Albelio.Services.Tax;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Framework.Kendoui;
using Albelio.Web.Framework.Security;
using Albelio.Web.Models.Catalog;
using Albelio.Web.Models.Common;
using Albelio.Web.Models.Fenmetor;
#endregion

namespace Albelio.Web.Controllers
{
    public class SicepatController : BasePublicController
    {
        #region Fields


        private readonly ILocalizationService _localizationService;
        private readonly IWorkContext _workContext;
        private readonly ICacheManager _cacheManager;
        private readonly IShippingService _shippingService;
        private readonly ISettingService _settingService;
        private readonly ILogger _logger;
        #endregion

        #region Constructors
        public SicepatController(IShippingService shippingService,
            ISettingService settingService,
            ILocalizationService localizationService,
            ILogger logger,
            IWorkContext workContext,
            ICacheManager cacheManager)
        {

            this._localizationService = localizationService;
            this._workContext = workContext;
            this._cacheManager = cacheManager;
            this._logger = logger;
            this._shippingService = shippingService;
            this._settingService = settingService;
        }
        #endregion

        public ActionResult GetProvinces()
        {
            ShipmentService shipment = new ShipmentService(_shippingService, _settingService, _logger, _cacheManager);
            var stadDest = shipment.GetAllDestinations();
            if (stadDest != null)
            {
                var groupStadDest = stadDest
               .GroupBy(x => x.province) // group elements by their province property 
               .Select(grp => grp.First()); // select the first element of each group

                var provinces = groupStadDest.Select(s => new
                {
                    id = s.city,
                    name = s.city
                }).ToList();
            }

            // The default partial view is returned with no model and no ViewBag entry, whether or
            // not destinations were found.
            return PartialView();
        }

        //available even when navigation is not allowed
        [PublicStoreAllowNavigation(true)]
       
        public ActionResult GetCitiesByProvinceId(string provinceId, bool addSelectStateItem)
        {
            // Only provinceId is part of the key, while addSelectStateItem is read inside the
            // factory.
            string key = string.Format("SICEPAT_CITESBYPROVINCE_{0}", provinceId);
            if (string.IsNullOrEmpty(provinceId))
                throw new ArgumentNullException("provinceId");

            // The factory returns either the option list or null, and that value goes straight to
            // Json, so a null service result reaches Json as null.
            var result = _cacheManager.Get(key, () =>
            {
                ShipmentService shipment = new ShipmentService(_shippingService, _settingService, _logger, _cacheManager);
                var stadCities = shipment.GetCities(provinceId);
                if (stadCities != null)
                {
                    // This keeps one option per city in first-seen order, and both id and name are
                    // the city name, not a code.
                    var cities = stadCities
                    .GroupBy(x => x.city)
                    .Select(grp => grp.First());

                    var cityOptions = cities.Select(s => new { id = s.city, name = s.city }).ToList();
                    // An empty list always gets the "nvt" placeholder, so the dropdown is never
                    // blank, while a non-empty list gets it only when addSelectStateItem is true.
                    // For example, cities [A, B] give [nvt, A, B] with the flag and [A, B] without
                    // it.
                    if (cityOptions.Count == 0)
                    {
                        // The placeholder uses the same anonymous shape { id, name } as the
                        // projected items, which is what allows it to be inserted into the same
                        // list.
                        cityOptions.Insert(0, new { id = "nvt", name = "Please select province" });
                    }
                    else
                    {
                        if (addSelectStateItem)
                        {
                            cityOptions.Insert(0, new { id = "nvt", name = "Please select province" });
                        }
                    }
                    return cityOptions;  
                }
                return null;
                
            });

            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Builds SelectListItems for a grouped dropdown rather than JSON, with no caching. The
        /// list is handed to the "Provinces" partial through ViewBag.AvailableCities.
        /// </summary>
        [PublicStoreAllowNavigation(true)]
        public ActionResult GetCities(string provinceId, bool addSelectStateItem)
        {
            var result = new List<SelectListItem>();
            if (string.IsNullOrEmpty(provinceId))
                throw new ArgumentNullException("provinceId");

            ShipmentService shipment = new ShipmentService(_shippingService, _settingService, _logger, _cacheManager);
            var stadCities = shipment.GetCities(provinceId);
            if (stadCities == null)
            {
                // With no data, the view gets a single item whose Value is empty.
                result.Add(new SelectListItem { Value = "", Text = "Select city" });
            }
            else
            {
                List<SiCepatDestination> listCity = stadCities.GroupBy(x => x.city).Select(grp => grp.First()).ToList();
                foreach (var stad in listCity)
                {
                    // One SelectListGroup per city is shared by all of that city's items, so MVC
                    // renders them under one optgroup heading.
                    var group = new SelectListGroup();
                    group.Name = stad.city;

                    var cities = stadCities
                       .Where(s => s.city == stad.city)
                       .OrderBy(s => s.subdistrict)
                       .Select(s => new { id = s.destination_code, name = s.subdistrict })
                       .ToList();

                    foreach (var c in cities)
                    {
                        result.Add(new SelectListItem
                        {
                            Group = group,
                            Value = c.id,
                            Text = c.name
                        });
                    }
                }
            }


            ViewBag.AvailableCities = result;
            return PartialView("Provinces");
        }

        /// <summary>
        /// Builds the same city-with-districts nesting as ShippingConnectorController's lookup, but
        /// from SiCepat destinations and fetched on every request without the cache.
        /// </summary>
        [PublicStoreAllowNavigation(true)]
        public ActionResult GetCitiesJson(string provinceId)
        {
            var result = new List<SiCepatCity>();
            if (string.IsNullOrEmpty(provinceId))
                throw new ArgumentNullException("provinceId");

            ShipmentService shipment = new ShipmentService(_shippingService, _settingService, _logger, _cacheManager);
            var stadCities = shipment.GetCities(provinceId);
            if (stadCities == null)
            {
                // Null data gives one SiCepatCity named "Select city" with no districts set.
                result.Add(new SiCepatCity { City = "Select city" });
            }
            else
            {
                List<SiCepatDestination> listCity = stadCities.GroupBy(x => x.city).Select(grp => grp.First()).ToList();
                foreach (var stad in listCity)
                {
                    List<SiCepatDistrict> cities = stadCities
                       .Where(s => s.city == stad.city)
                       .OrderBy(s => s.subdistrict)
                       .Select(s => new SiCepatDistrict
                       {
                           Code = s.destination_code,
                           District = s.subdistrict
                       }).ToList();

                    result.Add(new SiCepatCity { City = stad.city, Districts = cities });
                }
            }


            return Json(result, JsonRequestBehavior.AllowGet);
        }

        [PublicStoreAllowNavigation(true)]
        public ActionResult GetDistrict(string cityId, bool addSelectStateItem)
        {
            // The key is formatted before the null check and holds only cityId, while
            // addSelectStateItem picks the placeholder text inside the factory.
            string key = string.Format("SICEPAT_DISTRICTBYCITY_{0}", cityId);
            if (string.IsNullOrEmpty(cityId))
                throw new ArgumentNullException("cityId");
            var result = _cacheManager.Get(key, () =>
            {
                
                ShipmentService shipment = new ShipmentService(_shippingService, _settingService, _logger, _cacheManager);
                var districts = shipment.GetDistrictsByCity(cityId);
                // Null districts are coalesced to an empty list, so the projection always yields a
                // list that can take a placeholder.
                var districtSelect = (districts ?? new List<SiCepatDestination>()).Select(s => new { id = s.destination_code, name = s.subdistrict }).ToList();

                // Null districts give one entry, "Please select City" with the flag or "Select
                // City" without it. An empty non-null list gives "Please select City". A list [D1,
                // D2] becomes [placeholder, D1, D2] only with the flag and stays [D1, D2]
                // otherwise. Here the placeholder id is empty rather than "nvt".
                if (districts == null)
                {
                    //result text
                    if (addSelectStateItem)
                    {
                        districtSelect.Insert(0, new { id = "", name = "Please select City" });
                    }
                    else
                    {
                        districtSelect.Insert(0, new { id = "", name = "Select City" });
                    }
                }
                else
                {
                    if (districtSelect.Count == 0)
                    {
                        //result text
                        districtSelect.Insert(0, new { id = "", name = "Please select City" });
                    }
                    else
                    {
                        if (addSelectStateItem)
                        {
                            districtSelect.Insert(0, new { id = "", name = "Please select City" });
                        }
                    }
                }
                return districtSelect;
            });

            return Json(result, JsonRequestBehavior.AllowGet);
        }
    }
}
