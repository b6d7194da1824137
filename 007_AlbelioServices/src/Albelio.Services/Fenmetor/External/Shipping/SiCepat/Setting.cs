namespace Albelio.Services.Fenmetor.External.Shipping.SiCepat
{
    /// <summary>
    /// The SiCepat settings the shipment service reads ("sicepatsettings.*")
    /// </summary>
    public class Setting
    {
        /// <summary>
        /// When true, GetURL returns UrlSandbox instead of UrlLive.
        /// </summary>
        public bool useSandbox { get; set; }
        public string UrlSandbox { get; set; }
        public string UrlLive { get; set; }
        public string KeyPartner { get; set; }
        public string Key { get; set; }
        public string EndPointCustomer { get; set; }
        /// <summary>
        /// The default "nvt" leaves the shipment service inactive.
        /// </summary>
        public string OriginCityCode { get; set; }
    }
}
