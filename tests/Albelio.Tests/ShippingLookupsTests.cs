/*
 * Checks the province, city and district lookups that the RajaOngkir, SiCepat and shipping
 * connector controllers answer. Read seeds the lists into the caches the controllers read from.
 * Json runs one action on a controller built in a fresh request scope and serializes the JSON data
 * it returns. Each assertion compares that serialized text, so member names, their order and null
 * members all count.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Fenmetor;
using Albelio.Web.Controllers;
using Albelio.Web.Models.RajaOngkir;
using Autofac;
using Newtonsoft.Json;
using Xunit;

namespace Albelio.Tests
{
    public class ShippingLookupsTests
    {
        /// <summary>
        /// The lists as the shipment services keep them once read from the files their APIs filled (outside a web
        /// host there is no App_Data to map the files to)
        /// </summary>
        private static void Read(CityResult rajaOngkirCities = null, List<SiCepatDestination> siCepatDestinations = null)
        {
            //(the web cache reads its configuration on a change: outside a web host, outside a request)
            if (rajaOngkirCities != null)
                HttpRuntime.Cache["RAJAONGKIR_CITIES_Web"] = rajaOngkirCities;
            // SiCepat destinations go through the cache manager resolved from the started
            // container rather than the web cache, with a lifetime of 60.
            if (siCepatDestinations != null)
                Program.Start().Resolve<ICacheManager>().Set("SiCepat_DESTINATION_LIST", siCepatDestinations, 60);
        }

        private static string Json<T>(System.Func<T, ActionResult> action) where T : Controller
        {
            // The scope is disposed once the result is serialized; a result that is not a
            // JsonResult fails the cast with InvalidCastException.
            using (var scope = Program.BeginRequest())
                return JsonConvert.SerializeObject(((JsonResult)action(Program.Controller<T>(scope))).Data);
        }

        [Fact]
        public void RajaOngkir_answers_the_cities_of_a_province()
        {
            // Two cities in different provinces, so the lookup by province id 9 must leave out
            // Jakarta Barat, which is in province 6.
            var cities = new CityResult();
            cities.rajaongkir.results.Add(new City.results { city_id = 151, province_id = 6, province = "DKI Jakarta", type = "Kota", city_name = "Jakarta Barat", postal_code = "11220" });
            cities.rajaongkir.results.Add(new City.results { city_id = 23, province_id = 9, province = "Jawa Barat", type = "Kota", city_name = "Bandung", postal_code = "40111" });
            Read(rajaOngkirCities: cities);
            // The per-province answer carries only city_id and city_name, while Cities() also
            // keeps the postal code.
            Assert.Equal("[{\"city_id\":23,\"city_name\":\"Bandung\"}]", Json<RajaOngkirController>(c => c.GetCitiesByStateId("9")));
            Assert.Contains("\"city_name\":\"Jakarta Barat\",\"postal_code\":\"11220\"", Json<RajaOngkirController>(c => c.Cities()));
        }

        [Fact]
        public void SiCepat_and_the_shipping_connector_answer_the_cities_of_a_province_with_their_districts()
        {
            // Builds a destination from its code, district, city and province. Jakarta Barat gets
            // two districts, so the city lists must collapse it to one entry.
            SiCepatDestination Destination(string code, string district, string city, string province) =>
                new SiCepatDestination { destination_code = code, subdistrict = district, city = city, province = province };
            Read(siCepatDestinations: new List<SiCepatDestination>
            {
                Destination("CGK10100", "Cengkareng", "Jakarta Barat", "DKI Jakarta"), Destination("CGK10200", "Gambir", "Jakarta Pusat", "DKI Jakarta"),
                Destination("CGK10105", "Kebon Jeruk", "Jakarta Barat", "DKI Jakarta"), Destination("BDO10000", "Coblong", "Bandung", "Jawa Barat")
            });
            // With true the list opens with the nvt placeholder before the distinct cities of DKI
            // Jakarta; Bandung, in Jawa Barat, stays out.
            Assert.Equal("[{\"id\":\"nvt\",\"name\":\"Please select province\"},{\"id\":\"Jakarta Barat\",\"name\":\"Jakarta Barat\"},{\"id\":\"Jakarta Pusat\",\"name\":\"Jakarta Pusat\"}]",
                Json<SicepatController>(c => c.GetCitiesByProvinceId("DKI Jakarta", true)));
            // With false no placeholder comes first; the districts of one city come back with
            // their destination codes as ids, in seeding order.
            Assert.Equal("[{\"id\":\"CGK10100\",\"name\":\"Cengkareng\"},{\"id\":\"CGK10105\",\"name\":\"Kebon Jeruk\"}]",
                Json<SicepatController>(c => c.GetDistrict("Jakarta Barat", false)));

            // Districts are grouped under their city: Jakarta Barat holds both of its codes and
            // Jakarta Pusat holds only Gambir.
            var expected = "[{\"City\":\"Jakarta Barat\",\"Districts\":[{\"Code\":\"CGK10100\",\"District\":\"Cengkareng\"},{\"Code\":\"CGK10105\",\"District\":\"Kebon Jeruk\"}]}," +
                "{\"City\":\"Jakarta Pusat\",\"Districts\":[{\"Code\":\"CGK10200\",\"District\":\"Gambir\"}]}]";
            Assert.Equal(expected, Json<SicepatController>(c => c.GetCitiesJson("DKI Jakarta")));
            // The shipping connector answers the same grouping with an extra Id member, serialized
            // as null, ahead of City in each entry.
            Assert.Equal(expected.Replace("{\"City\"", "{\"Id\":null,\"City\""), Json<ShippingConnectorController>(c => c.GetCitiesByProvinceId("DKI Jakarta", false)));

            using (var scope = Program.BeginRequest())
            {
                // GetCities renders the Provinces partial view and hands its choices through
                // ViewData rather than as JSON.
                var cities = (PartialViewResult)Program.Controller<SicepatController>(scope).GetCities("Jawa Barat", false);
                var coblong = Assert.Single((List<SelectListItem>)cities.ViewData["AvailableCities"]);
                // Each option is grouped by its city, with the destination code as value and the
                // district as text.
                Assert.Equal(new[] { "Provinces", "Bandung", "BDO10000", "Coblong" }, new[] { cities.ViewName, coblong.Group.Name, coblong.Value, coblong.Text });
            }
        }
    }
}
