/*
 * Models a city lookup response: CityResult wraps a rajaongkir that holds a status and a list of
 * city results. The constructors create both, so a new CityResult has an empty list rather than
 * null members.
 */
using System.Collections.Generic;
using System.Web;
using results = Albelio.Web.Models.RajaOngkir.City.results;

namespace Albelio.Core.Domain.Fenmetor
{
	public class CityResult
	{
		public CityResult()
		{
			this.rajaongkir = new rajaongkir();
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
}
