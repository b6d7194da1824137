/*
 * Plain containers for an API error message and for a status code with its description.
 */
using System.Web;

namespace Albelio.Web.Models.Fenmetor
{
	public class error
	{
		public string error_message { get; set; }
	}

	public class status
	{
		public int code { get; set; }
		public string description { get; set; }
	}
}
