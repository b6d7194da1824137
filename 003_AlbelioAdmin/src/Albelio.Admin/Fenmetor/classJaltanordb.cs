/*
 * Two LINQ to SQL contexts bound to the database named ELBEZO, each exposing one queryable view.
 * BestProductsRptDataContext returns rows of dbo.vwBestSeller as vwBestSeller objects, and
 * OrderItemsRptDataContext does the same for vwOrderItem. A query built on a Table property is
 * translated to SQL when it is enumerated, and each result row is materialized by writing straight
 * into the backing fields named in the Storage settings. No column is marked IsPrimaryKey, so LINQ
 * to SQL cannot update or delete these rows through SubmitChanges.
 */
namespace Albelio.Admin.Fenmetor
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="ELBEZO")]
	public class BestProductsRptDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// Static, so the attribute metadata is read once for this context type and shared by every
		/// instance built with the one-argument constructors.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

	    public BestProductsRptDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// Runs queries on a connection the caller already holds, for example one that is part of a
		/// wider transaction.
		/// </summary>
		public BestProductsRptDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// The parameter hides the static field, so a caller can supply other mapping metadata,
		/// such as an XmlMappingSource, in place of the attributes.
		/// </summary>
		public BestProductsRptDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public BestProductsRptDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public System.Data.Linq.Table<vwBestSeller> vwBestSellers
		{
			get
			{
				// Returns a query root only; no SQL runs until the result is enumerated or
				// materialized, for example with ToList.
				return this.GetTable<vwBestSeller>();
			}
		}
	}
	
	/// <summary>
	/// No Name is given on the column attributes, so each column name is the property name, and a
	/// column renamed in the view must be renamed here too.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.vwBestSeller")]
	public class vwBestSeller
	{
		
		private int _OrderId;
		
		private int _ProductId;
		
		private int _Quantity;
		
		private decimal _UnitPriceInclTax;
		
		private decimal _UnitPriceExclTax;
		
		private decimal _PriceInclTax;
		
		private decimal _PriceExclTax;
		
		private decimal _DiscountAmountInclTax;
		
		private decimal _DiscountAmountExclTax;
		
		private decimal _OriginalProductCost;
		
		private string _AttributeDescription;
		
		private string _Name;
		
		private string _ShortDescription;
		
		private string _styleNumber;
		
		private int _StockQuantity;
		
		private string _Sku;
		
		private string _ManufacturerPartNumber;
		
		private string _Gtin;
		
		private int _OrderStatusId;
		
		private int _ShippingStatusId;
		
		private int _PaymentStatusId;
		
		private System.DateTime _CreatedOnUtc;
		
		private System.Nullable<System.DateTime> _PaidDateUtc;
		
		public vwBestSeller()
		{
		}
		
		/// <summary>
		/// Storage makes materialization write _OrderId directly and skip the setter; DbType
		/// matters only when the context creates the schema or types parameters.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OrderId", DbType="Int NOT NULL")]
		public int OrderId
		{
			get
			{
				return this._OrderId;
			}
			set
			{
				// With no change notification, this check only skips assigning a value equal to
				// the current one; the same pattern repeats in every setter below.
				if ((this._OrderId != value))
				{
					this._OrderId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductId", DbType="Int NOT NULL")]
		public int ProductId
		{
			get
			{
				return this._ProductId;
			}
			set
			{
				if ((this._ProductId != value))
				{
					this._ProductId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Quantity", DbType="Int NOT NULL")]
		public int Quantity
		{
			get
			{
				return this._Quantity;
			}
			set
			{
				if ((this._Quantity != value))
				{
					this._Quantity = value;
				}
			}
		}
		
		/// <summary>
		/// Decimal(18,4) keeps four fractional digits, so a price such as 12.3456 comes back
		/// exactly rather than rounded to cents.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UnitPriceInclTax", DbType="Decimal(18,4) NOT NULL")]
		public decimal UnitPriceInclTax
		{
			get
			{
				return this._UnitPriceInclTax;
			}
			set
			{
				if ((this._UnitPriceInclTax != value))
				{
					this._UnitPriceInclTax = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UnitPriceExclTax", DbType="Decimal(18,4) NOT NULL")]
		public decimal UnitPriceExclTax
		{
			get
			{
				return this._UnitPriceExclTax;
			}
			set
			{
				if ((this._UnitPriceExclTax != value))
				{
					this._UnitPriceExclTax = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PriceInclTax", DbType="Decimal(18,4) NOT NULL")]
		public decimal PriceInclTax
		{
			get
			{
				return this._PriceInclTax;
			}
			set
			{
				if ((this._PriceInclTax != value))
				{
					this._PriceInclTax = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PriceExclTax", DbType="Decimal(18,4) NOT NULL")]
		public decimal PriceExclTax
		{
			get
			{
				return this._PriceExclTax;
			}
			set
			{
				if ((this._PriceExclTax != value))
				{
					this._PriceExclTax = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DiscountAmountInclTax", DbType="Decimal(18,4) NOT NULL")]
		public decimal DiscountAmountInclTax
		{
			get
			{
				return this._DiscountAmountInclTax;
			}
			set
			{
				if ((this._DiscountAmountInclTax != value))
				{
					this._DiscountAmountInclTax = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DiscountAmountExclTax", DbType="Decimal(18,4) NOT NULL")]
		public decimal DiscountAmountExclTax
		{
			get
			{
				return this._DiscountAmountExclTax;
			}
			set
			{
				if ((this._DiscountAmountExclTax != value))
				{
					this._DiscountAmountExclTax = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OriginalProductCost", DbType="Decimal(18,4) NOT NULL")]
		public decimal OriginalProductCost
		{
			get
			{
				return this._OriginalProductCost;
			}
			set
			{
				if ((this._OriginalProductCost != value))
				{
					this._OriginalProductCost = value;
				}
			}
		}
		
		/// <summary>
		/// Without NOT NULL, this column can come back null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AttributeDescription", DbType="NVarChar(MAX)")]
		public string AttributeDescription
		{
			get
			{
				return this._AttributeDescription;
			}
			set
			{
				if ((this._AttributeDescription != value))
				{
					this._AttributeDescription = value;
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false declares Name as never null; the other string columns without NOT NULL
		/// are left nullable.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(400) NOT NULL", CanBeNull=false)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this._Name = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShortDescription", DbType="NVarChar(MAX)")]
		public string ShortDescription
		{
			get
			{
				return this._ShortDescription;
			}
			set
			{
				if ((this._ShortDescription != value))
				{
					this._ShortDescription = value;
				}
			}
		}
		
		/// <summary>
		/// The lower-case property name is also the column name the generated SQL uses, so its
		/// casing must stay as is.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_styleNumber", DbType="NVarChar(400)")]
		public string styleNumber
		{
			get
			{
				return this._styleNumber;
			}
			set
			{
				if ((this._styleNumber != value))
				{
					this._styleNumber = value;
				}
			}
		}
		
		/// <summary>
		/// StockQuantity is read from the view with each row, so it shows the stock level at query
		/// time, not at the time of the order.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StockQuantity", DbType="Int NOT NULL")]
		public int StockQuantity
		{
			get
			{
				return this._StockQuantity;
			}
			set
			{
				if ((this._StockQuantity != value))
				{
					this._StockQuantity = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Sku", DbType="NVarChar(400)")]
		public string Sku
		{
			get
			{
				return this._Sku;
			}
			set
			{
				if ((this._Sku != value))
				{
					this._Sku = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ManufacturerPartNumber", DbType="NVarChar(400)")]
		public string ManufacturerPartNumber
		{
			get
			{
				return this._ManufacturerPartNumber;
			}
			set
			{
				if ((this._ManufacturerPartNumber != value))
				{
					this._ManufacturerPartNumber = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Gtin", DbType="NVarChar(400)")]
		public string Gtin
		{
			get
			{
				return this._Gtin;
			}
			set
			{
				if ((this._Gtin != value))
				{
					this._Gtin = value;
				}
			}
		}
		
		/// <summary>
		/// The status columns are plain integers here; nothing in this file turns them into named
		/// states.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OrderStatusId", DbType="Int NOT NULL")]
		public int OrderStatusId
		{
			get
			{
				return this._OrderStatusId;
			}
			set
			{
				if ((this._OrderStatusId != value))
				{
					this._OrderStatusId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShippingStatusId", DbType="Int NOT NULL")]
		public int ShippingStatusId
		{
			get
			{
				return this._ShippingStatusId;
			}
			set
			{
				if ((this._ShippingStatusId != value))
				{
					this._ShippingStatusId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PaymentStatusId", DbType="Int NOT NULL")]
		public int PaymentStatusId
		{
			get
			{
				return this._PaymentStatusId;
			}
			set
			{
				if ((this._PaymentStatusId != value))
				{
					this._PaymentStatusId = value;
				}
			}
		}
		
		/// <summary>
		/// Non-nullable, so a NULL in this column would fail materialization rather than yield a
		/// default date.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedOnUtc", DbType="DateTime NOT NULL")]
		public System.DateTime CreatedOnUtc
		{
			get
			{
				return this._CreatedOnUtc;
			}
			set
			{
				if ((this._CreatedOnUtc != value))
				{
					this._CreatedOnUtc = value;
				}
			}
		}
		
		/// <summary>
		/// Nullable because the column allows NULL; the != in the setter is lifted, so going from
		/// null to a date counts as a change.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PaidDateUtc", DbType="DateTime")]
		public System.Nullable<System.DateTime> PaidDateUtc
		{
			get
			{
				return this._PaidDateUtc;
			}
			set
			{
				// A lifted comparison between null and null is false, so a null is never assigned
				// over a null.
				if ((this._PaidDateUtc != value))
				{
					this._PaidDateUtc = value;
				}
			}
		}
	}
	
	/// <summary>
	/// Built like the first context; its own static mappingSource keeps its metadata apart from
	/// BestProductsRptDataContext.
	/// </summary>
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="ELBEZO")]
	public class OrderItemsRptDataContext : System.Data.Linq.DataContext
	{
		
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

	    /// <summary>
	    /// Takes a connection string or a database file path and opens the connection on demand.
	    /// </summary>
	    public OrderItemsRptDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public OrderItemsRptDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		public OrderItemsRptDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public OrderItemsRptDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// Query root for vwOrderItem rows; filters and projections written on it are translated
		/// into the SQL sent to the server.
		/// </summary>
		public System.Data.Linq.Table<vwOrderItem> vwOrderItems
		{
			get
			{
				return this.GetTable<vwOrderItem>();
			}
		}
	}
}
#pragma warning restore 1591
