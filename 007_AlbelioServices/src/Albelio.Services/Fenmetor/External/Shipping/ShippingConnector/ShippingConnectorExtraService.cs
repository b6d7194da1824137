/*
 * Adapts the SiCepat shipment service to the extra-service interface. City lookups are turned into
 * Destination objects, and creating shipping orders is refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Services.Shipping;

namespace Albelio.Services.Fenmetor.External.Shipping.ShippingConnector
{
    /// <summary>
    /// The extra shipping service "ShippingConnector" the connector's shipment service looks for: the destinations
    /// (city and district) of the courier it connects, SiCepat
    /// </summary>
    public class ShippingConnectorExtraService : IShippingExtraService
    {
        /// <summary>
        /// The SiCepat service that every lookup below delegates to.
        /// </summary>
        private readonly SiCepat.IShipmentService _sicepatShipmentService;

        public ShippingConnectorExtraService(SiCepat.IShipmentService sicepatShipmentService)
        {
            this._sicepatShipmentService = sicepatShipmentService;
        }

        public string Identifier()
        {
            // A constant key that names this extra service.
            return "ShippingConnector";
        }

        public List<Destination> GetDestinations(string province)
        {
            // Returns null when GetCities returns null. Both id and Code take the destination
            // code; kota takes the city and kecamatan the subdistrict.
            return _sicepatShipmentService.GetCities(province)?
                .Select(d => new Destination { id = d.destination_code, kota = d.city, kecamatan = d.subdistrict, Code = d.destination_code })
                .ToList();
        }

        public Destination GetDestinationByDistrictId(string districtId)
        {
            var d = _sicepatShipmentService.GetCityByCode(districtId);
            // Null when no city has this code; otherwise the same mapping as in GetDestinations.
            return d == null ? null : new Destination { id = d.destination_code, kota = d.city, kecamatan = d.subdistrict, Code = d.destination_code };
        }

        public CreateShippingExternalResponse CreateShippingOrderExternal(CreateShippingExternalRequest request)
        {
            // Every call throws NotSupportedException.
            throw new NotSupportedException("The connector creates no shipping orders");
        }
    }
}
