namespace Albelio.Services.Directory
{
    /// <summary>
    /// Geo lookup service interface
    /// </summary>
    public partial interface IGeoLookupService
    {
        /// <summary>
        /// The coordinates of an address (or an IP address); empty coordinates when it is not found
        /// </summary>
        GeoLookupCoordinates LookupGeoCoordinatesByAddressOrIp(string addressOrIp);
    }

    /// <summary>
    /// Coordinates found by the geo lookup service
    /// </summary>
    public partial class GeoLookupCoordinates
    {
        public decimal? Latitude { get; set; }

        public decimal? Longitude { get; set; }
    }
}
