namespace Albelio.Core.Domain.Fenmetor
{
    /// <summary>
    /// A city of the RajaOngkir city list (the "results" of its "/city" answer)
    /// </summary>
    public class results
    {
        public int city_id { get; set; }
        public int province_id { get; set; }
        public string province { get; set; }
        public string type { get; set; }
        public string city_name { get; set; }
        public string postal_code { get; set; }
    }
}
