/*
 * Contract for setting a visitor's default currency from an IP address.
 */
namespace Albelio.Services.Fenmetor.GeoLocation
{
    public interface IGeoLocationInfo
    {
        void SetDefaultCurrencies(string ipAddress);
    }
}
