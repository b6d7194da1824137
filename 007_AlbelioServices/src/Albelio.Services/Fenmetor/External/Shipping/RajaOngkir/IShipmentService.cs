/*
 * Contract for a shipping data source that reports whether it is active, downloads cities
 * returning an int, and lists cities by state or by country and state.
 */
using Albelio.Core.Domain.Fenmetor;
using System.Collections.Generic;
using results = Albelio.Web.Models.RajaOngkir.City.results;

namespace Albelio.Services.Fenmetor.External.Shipping.RajaOngkir
{
    public interface IShipmentService
    {
        bool isActive { get; }

        int DownloadCities();

        CityResult Cities();

        List<results> GetCitiesByStateId(string stateId);

        List<results> GetCities(string countryId, string stateId);
    }
}
