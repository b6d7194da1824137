/*
 * Models a shipping destination lookup response, where each Destination carries a code with its
 * subdistrict, city and province. DestinationResult and sicepat share the same status-plus-list
 * shape, and Location wraps a sicepat. The constructors create the nested objects, so a new
 * instance has empty lists, not nulls.
 */
using System.Collections.Generic;
using System.Web;

namespace Albelio.Web.Models.Fenmetor
{
	public class Destination
	{
		public string destination_code { get; set; }
		public string subdistrict { get; set; }
		public string city { get; set; }
		public string province { get; set; }
	}

	public class DestinationResult
	{
		public DestinationResult()
		{
			status = new status();
			results = new List<Destination>();
		}
		public status status { get; set; }
		public List<Destination> results { get; set; }
	}

	public class sicepat
	{
		public sicepat()
		{
			status = new status();
			results = new List<Destination>();
		}
		public status status { get; set; }
		public List<Destination> results { get; set; }
	}

	public class Location
	{
		public Location()
		{
			sicepat = new sicepat();
		}
		public sicepat sicepat { get; set; }
	}
}
