/*
 * Contract for a shipping source with an active flag, city lists per province, and lookup of one
 * Destination by code.
 */
using Albelio.Services.Shipping;
using System.Collections.Generic;

namespace Albelio.Services.Fenmetor.External.Shipping.ShippingConnector
{
    public interface IShipmentService
    {
        bool isActive { get; }

        List<Destination> GetCitites(string province);

        Destination GetCityByCode(string code);
    }
}
