/*
 * Wraps a list of IGPost items under data, created empty so it is never null after construction.
 */
using System.Collections.Generic;
using System.Web;

namespace Albelio.Web.Models.Fenmetor.Instagram
{
	public class MediaData
	{
		public MediaData()
        {
			data = new List<IGPost>();
		}
        public List<IGPost> data { get; set; }
	}
}
