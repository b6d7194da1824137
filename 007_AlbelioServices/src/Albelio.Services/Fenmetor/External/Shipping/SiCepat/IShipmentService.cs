/*
 * Contract for a shipping source whose origins and destinations are each downloaded (returning an
 * int) and then listed, filtered by province or city, or looked up by code.
 */
using Albelio.Core.Domain.Fenmetor;
using System.Collections.Generic;

namespace Albelio.Services.Fenmetor.External.Shipping.SiCepat
{
    public interface IShipmentService
    {
        bool isActive { get; }

        int DownloadOrigins();

        List<SiCepatOrigin> GetAllOrigins();

        int DownloadDestinations();

        List<SiCepatDestination> GetAllDestinations();

        List<SiCepatDestination> GetCities(string province);

        List<SiCepatDestination> GetDistrictsByCity(string city);

        SiCepatDestination GetCityByCode(string code);
    }
}
