/*
 * A city with an id and its districts, each a code and name. The constructor creates the district
 * list empty, so callers can add to it directly.
 */
using System.Collections.Generic;
using System.Web;

namespace Albelio.Web.Models.Fenmetor
{
    public class ShippingConnectorLocation
    {
        public ShippingConnectorLocation()
        {
            Districts = new List<Kecamatan>();
        }
        public string Id { get; set; }
        public string City { get; set; }
        public List<Kecamatan> Districts { get; set; }
    }

    public class Kecamatan
    {
        public string Code { get; set; }
        public string District { get; set; }
    }
}
