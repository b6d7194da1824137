// Stand-in for the geocoding server the geo lookup asks for an address's coordinates (its provider is not named
// and can't be had here): every address is answered as not found, with empty coordinates. The program asks only
// when the setting onlinepractitionersettings.geolookupserviceactive is on (off by default).
using Albelio.Services.Directory;

namespace Albelio.Stubs.Geo
{
    public class GeoLookupService : IGeoLookupService
    {
        public GeoLookupCoordinates LookupGeoCoordinatesByAddressOrIp(string addressOrIp)
        {
            return new GeoLookupCoordinates();
        }
    }
}
