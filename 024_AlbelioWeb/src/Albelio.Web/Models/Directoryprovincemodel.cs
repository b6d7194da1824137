/*
 * Models a province list response: MyProvince wraps a rajaongkir holding a status code with its
 * description and a list of province_id and province pairs. The constructors create the nested
 * status and list, so they are non-null even when a payload leaves them out.
 */
using System.Collections.Generic;
using System.Web;

namespace Albelio.Web.Models
{
    public class MyProvince
    {
        public MyProvince()
        {
            rajaongkir = new Models.rajaongkir();
        }
        public rajaongkir rajaongkir { get; set; }
    }

    public class rajaongkir
    {
        public rajaongkir()
        {
            status = new status();
            results = new List<results>();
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
        public string province_id { get; set; }
        public string province { get; set; }
    }
}
