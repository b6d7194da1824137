/*
 * XML-serializable lookbook item holding an id, an image and a caption. The XmlRoot and XmlType
 * attributes name its element Lookbook.
 */
using System;
using System.Web;
using System.Xml.Serialization;

namespace Albelio.Web.Models.Fenmetor.Lookbook
{
	[Serializable()]
	[XmlRoot("Lookbook")]
	[XmlType("Lookbook")]
	public class ItemListModel
	{
		public int id { get; set; }
		public string Image { get; set; }
		public string Caption { get; set; }
	}
}
