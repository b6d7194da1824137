/*
 * Plain data types for requests to and responses from external shipping, with no behavior beyond
 * their constructors.
 */
using Albelio.Core.Domain.Shipping;
using System.Collections.Generic;

namespace Albelio.Services.Shipping
{
    public class Destination
    {
        public string id { get; set; }
        public string kota { get; set; }
        public string kecamatan { get; set; }
        public string Code { get; set; }
    }

    public class CreateShippingExternalRequest
    {
        /// <summary>
        /// Pre-creates the shipment and both addresses so that callers can set their fields
        /// directly without null checks.
        /// </summary>
        public CreateShippingExternalRequest()
        {
            this.shipment = new Shipment();
            this.Origin = new Albelio.Core.Domain.Common.Address();
            this.Destination = new Albelio.Core.Domain.Common.Address();
        }

        public Shipment shipment { get; set; }

        public Albelio.Core.Domain.Common.Address Destination { get; set; }
        public Albelio.Core.Domain.Common.Address Origin { get; set; }
    }

    public class CreateShippingExternalResponse
    {
        /// <summary>
        /// Starts with an empty tracking list so that callers can add entries or iterate without a
        /// null check.
        /// </summary>
        public CreateShippingExternalResponse()
        {            
            this.SicepatTrackings = new List<SiCepatPickupRequestResponse>();
        }

        /// <summary>
        /// Nothing here sets defaults for these, so they start at 0 or null until the code filling
        /// the response assigns them.
        /// </summary>
        public int ErrorCode { get; set; }
        public string Message { get; set; }
        public string TrackingCode { get; set; }
        public int OrderId { get; set; }

        public List<SiCepatPickupRequestResponse> SicepatTrackings { get; set; }
    }

    public class SiCepatPickupRequestResponse
    {
        public string cust_package_id { get; set;}
        public string receipt_number { get; set; }
    }
}
