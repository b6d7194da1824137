/*
 * Size chart view model with two lists of rows, one in inches and one in centimetres, both created
 * empty. Each SizeModel row holds the Size1 label and bust, waist and hip measurements as strings,
 * with DisplayOrder for sorting.
 */
using Albelio.Web.Framework.Mvc;
using System;
using System.Collections.Generic;
using System.Web;

namespace Albelio.Web.Models.Fenmetor.Size
{
	public class SizeChartModel : BaseAlbelioModel
	{
		public SizeChartModel()
		{
			ItemsInch = new List<SizeModel>();
			ItemsCm = new List<SizeModel>();
		}

		public IList<SizeModel> ItemsInch { get; set; }
		public IList<SizeModel> ItemsCm { get; set; }

		public class SizeModel
		{
			public int CategoryId { get; set; }
			public int Id { get; set; }
			public int Type { get; set; }
			public string Size1 { get; set; }
			public string Bust { get; set; }
			public string Waist { get; set; }
			public string Hip { get; set; }
			public int DisplayOrder { get; set; }
		}
	}
}
