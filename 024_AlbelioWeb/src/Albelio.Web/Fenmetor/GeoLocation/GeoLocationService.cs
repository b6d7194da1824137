/*
 * Resolves the requesting client's address to a country and place name. The parameterless
 * GetLocationInfo reads the remote address and returns a fixed location for loopback callers; any
 * other address goes to the overload. That overload reuses an earlier result kept in a browser
 * cookie for the same address. Otherwise it queries an external lookup service over HTTP, parses
 * the XML reply and writes the result into the cookie for seven days. Both methods need
 * HttpContext.Current, so they work only inside a request.
 */
using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq.Expressions;
using Albelio.Services.Directory;
using Albelio.Web.Models.Fenmetor;
using System.Web;

namespace Albelio.Web.Fenmetor.GeoLocation
{
    public class LocationInfo
    {
        public float Latitude { get; set; }
        public float Longitude { get; set; }
        public string CountryName { get; set; }
        public string CountryCode { get; set; }
        public string Name { get; set; }
    }
    public class GeoLocationService
    {
        public static LocationInfo GetLocationInfo()
        {
            string ipaddress = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
            LocationInfo location = new LocationInfo();
            // Only these two exact loopback strings take the fixed branch; every other value goes
            // to the lookup.
            if (ipaddress != "127.0.0.1" && ipaddress != "::1")
            {
                location = GetLocationInfo(ipaddress);
            }
            else {
                location = new LocationInfo()
                {
                    Name = "Amstelveen",
                    CountryCode = "NL",
                    CountryName = "NETHERLANDS",
                    Latitude = (float)52.3000,
                    Longitude = (float)4.8500
                };
            }
            return location;
        }
        public static LocationInfo GetLocationInfo(string ipParam)
        {
            LocationInfo location = null;
            // IPAddress.Parse throws FormatException for text that is not an address. The
            // address's ToString form is what the cookie is compared with and what the query
            // sends.
            IPAddress ip = IPAddress.Parse(ipParam);
            string IpViewer = ip.ToString();
            
            string cookiename="GeoLocation";
            LocationInfo objLocateInfo = new LocationInfo();
            if (System.Web.HttpContext.Current.Request.Cookies[cookiename] != null)
            {
                if (System.Web.HttpContext.Current.Request.Cookies[cookiename]["ipaddress"] != null)
                {
                    string ipaddress = System.Web.HttpContext.Current.Request.Cookies[cookiename]["ipaddress"];
                    // A stored result is reused only for a matching address, so a client whose
                    // address changes gets a fresh lookup.
                    if (ipaddress.Equals(IpViewer, StringComparison.OrdinalIgnoreCase))
                    {
                        objLocateInfo.CountryCode= System.Web.HttpContext.Current.Request.Cookies[cookiename]["CountryCode"];
                        objLocateInfo.CountryName = System.Web.HttpContext.Current.Request.Cookies[cookiename]["CountryName"];
                        objLocateInfo.Name = System.Web.HttpContext.Current.Request.Cookies[cookiename]["Name"];
                    }
                    
                }
            }

            // An empty CountryCode triggers the service call; it comes from having no cookie, a
            // mismatched address or an empty stored value.
            if (string.IsNullOrWhiteSpace(objLocateInfo.CountryCode))
            {
                string response = "";
                using (WebClient client = new WebClient())
                {
                    try
                    {
                        // Any download failure is swallowed and leaves response empty, which
                        // selects the fixed fallback below.
                        response = client.DownloadString(string.Format("http://api.hostip.info/?ip={0}&position=true", IpViewer));
                    }
                    catch (Exception) { }
                }
                
                if (string.IsNullOrWhiteSpace(response))
                {
                    location= new LocationInfo()
                    {
                        Name = "XX",
                        CountryCode = "ID",
                        CountryName = "INDONESIA",
                        Latitude = 0,
                        Longitude = 0
                    };

                }
                else
                {
                    
                    XDocument doc = XDocument.Parse(response);
                    XNamespace gml = "http://www.opengis.net/gml";
                    XNamespace ns = "http://www.hostip.info/api";
                    try
                    {
                        // The coordinates text is split at the comma, with the first part going
                        // into Latitude: "12.5,40.25" gives Latitude 12.5 and Longitude 40.25.
                        // With no Hostip element, SingleOrDefault yields null. A missing child
                        // element makes .Value throw NullReferenceException, which is caught here,
                        // so location also stays null.
                        location = doc.Descendants(ns + "Hostip").Select(x => new LocationInfo
                        {
                            CountryCode = x.Element(ns + "countryAbbrev").Value,
                            CountryName = x.Element(ns + "countryName").Value,
                            Latitude = float.Parse(x.Descendants(gml + "coordinates").Single().Value.Split(',')[0]),
                            Longitude = float.Parse(x.Descendants(gml + "coordinates").Single().Value.Split(',')[1]),
                            Name = x.Element(gml + "name").Value
                        }).SingleOrDefault();
                    }
                    catch (NullReferenceException)
                    {
                    }
                }

                // The empty-response fallback is written to the cookie too. Coordinates are not
                // stored, so a later cookie hit returns Latitude and Longitude as 0.
                if (location != null)
                {

                    System.Web.HttpContext.Current.Response.Cookies[cookiename]["CountryCode"] = location.CountryCode; 
                    System.Web.HttpContext.Current.Response.Cookies[cookiename]["ipaddress"] = IpViewer;
                    System.Web.HttpContext.Current.Response.Cookies[cookiename]["CountryName"] = location.CountryName;
                    System.Web.HttpContext.Current.Response.Cookies[cookiename]["Name"] = location.Name;
                    System.Web.HttpContext.Current.Response.Cookies[cookiename].Expires = DateTime.Now.AddDays(7);
                   
                }
            }
            else {
                location= objLocateInfo;
            }
            return location;
        }
    }
}
