/*
 * Holds a RajaOngkir city lookup response: a status code with description, plus a result list of
 * cities with province and postal code. The lowercase names as they stand match the response's
 * JSON keys such as city_id, so a deserializer matching names binds them directly. The
 * constructors create the nested status and list, so an empty response still gives non-null
 * objects.
 */
namespace Albelio.Web.Models.RajaOngkir
{
    using System.Collections.Generic;

    public class City
    {
        public City()
        {
            this.rajaongkir = new rajaongkirCity();
        }

        public rajaongkirCity rajaongkir { get; set; }

        public class rajaongkirCity
        {
            public rajaongkirCity()
            {
                this.status = new status();
                this.results = new List<results>();
            }
            public status status { get; set; }
            public List<results> results { get; set; }
        }

        public class status
        {
            public int code { get; set; }
            public string description { get; set; }
        }

        public class results
        {
            public int city_id { get; set; }
            public int province_id { get; set; }
            public string province { get; set; }
            public string type { get; set; }
            public string city_name { get; set; }
            /// <summary>
            /// Kept as a string, so postal codes keep any leading zeros.
            /// </summary>
            public string postal_code { get; set; }
        }

    }
}
