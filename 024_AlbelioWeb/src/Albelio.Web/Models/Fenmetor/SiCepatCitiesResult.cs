/*
 * A city name plus its districts, each holding a code and a district name. The list starts empty
 * rather than null.
 */
using System.Collections.Generic;
using System.Web;

namespace Albelio.Web.Models.Fenmetor
{
	public class SiCepatCity
	{
		public SiCepatCity()
		{
			Districts = new List<SiCepatDistrict>();
		}
		public string City { get; set; }
		public List<SiCepatDistrict> Districts { get; set; }
	}

	public class SiCepatDistrict
	{
		public SiCepatDistrict()
		{
		}
		public string Code { get; set; }
		public string District { get; set; }
	}
}
