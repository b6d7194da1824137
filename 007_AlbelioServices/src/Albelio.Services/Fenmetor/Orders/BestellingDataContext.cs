using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Albelio.Services.Fenmetor.Orders
{
	/// <summary>
	/// LINQ-to-SQL data context of the orders (dbo.[Order], part 003's mapping) that the shop's scheduled tasks read
	/// </summary>
	public class BestellingDataContext : DataContext
	{
		private static MappingSource mappingSource = new AttributeMappingSource();

		public BestellingDataContext(string connection) :
				base(connection, mappingSource)
		{
		}

		public Table<Order> Orders
		{
			get
			{
				return this.GetTable<Order>();
			}
		}
	}
}
