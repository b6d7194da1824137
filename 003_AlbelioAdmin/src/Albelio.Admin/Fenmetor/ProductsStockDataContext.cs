/*
 * A LINQ to SQL context that reaches the database through either a connection string or an
 * existing IDbConnection, and exposes the stock view as a queryable table. Queries written against
 * vwProductStocks become SQL and run only when they are enumerated.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq.Expressions;

namespace Albelio.Admin.Fenmetor
{
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="ELBEZO")]
	public class ProductsStockDataContext : System.Data.Linq.DataContext
    {
        /// <summary>
        /// Static, so every instance built by the one-argument constructors shares this one
        /// attribute-based mapping. The two-argument constructors use the mapping source passed to
        /// them instead.
        /// </summary>
        private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

        public ProductsStockDataContext(string connection) : base(connection, mappingSource)
        {
        }

        public ProductsStockDataContext(System.Data.IDbConnection connection) : base(connection, mappingSource)
        {
        }

        public ProductsStockDataContext(string connection, MappingSource mappingSource) : base(connection, mappingSource)
        {
        }

        public ProductsStockDataContext(System.Data.IDbConnection connection, MappingSource mappingSource) : base(connection, mappingSource)
        {
        }

		public System.Data.Linq.Table<vwProductStock> vwProductStocks
		{
			get
			{
				return this.GetTable<vwProductStock>();
			}
		}
    }
}
