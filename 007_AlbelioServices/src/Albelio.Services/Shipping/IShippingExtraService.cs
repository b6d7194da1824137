/*
 * Contract for an external shipping provider: it returns an identifier, lists destinations per
 * province, finds one destination by district id, and creates an external shipping order from a
 * request.
 */
using System.Collections.Generic;

namespace Albelio.Services.Shipping
{
    public interface IShippingExtraService
    {
        string Identifier();

        List<Destination> GetDestinations(string province);

        Destination GetDestinationByDistrictId(string districtId);

        CreateShippingExternalResponse CreateShippingOrderExternal(CreateShippingExternalRequest request);
    }
}
