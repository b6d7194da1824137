/*
 * Maps one row of a product attribute combination table for LINQ to SQL. A row holds a product id,
 * an attribute selection as XML text, stock and ordering settings, identifiers, an optional price
 * and a notification threshold. Every setter compares the new value with its field and acts only
 * on a change: it raises PropertyChanging, stores the value, then raises PropertyChanged. LINQ to
 * SQL change tracking relies on this pattern to record original values and detect modified rows.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace Albelio.Web.Fenmetor
{
	[Table(Name="dbo.ProductAttributeCombination")]
	public class ProductAttributeCombination : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Shared empty-name args reused by every PropertyChanging call, so each set needs no new
		/// allocation.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _ProductId;
		
		private string _AttributesXml;
		
		private int _StockQuantity;
		
		private bool _AllowOutOfStockOrders;
		
		private string _Sku;
		
		private string _ManufacturerPartNumber;
		
		private string _Gtin;
		
		private System.Nullable<decimal> _OverriddenPrice;
		
		private int _NotifyAdminForQuantityBelow;
		
		public ProductAttributeCombination()
		{
		}
		
		/// <summary>
		/// Database-generated identity; after an insert is submitted, AutoSync.OnInsert copies the
		/// new key back into Id, which stays 0 on a new object until then.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				if ((this._Id != value))
				{
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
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
					this.SendPropertyChanging();
					this._ProductId = value;
					this.SendPropertyChanged("ProductId");
				}
			}
		}
		
		/// <summary>
		/// NVarChar(MAX) allows XML text of any length; this class stores it as-is without parsing
		/// it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AttributesXml", DbType="NVarChar(MAX)")]
		public string AttributesXml
		{
			get
			{
				return this._AttributesXml;
			}
			set
			{
				if ((this._AttributesXml != value))
				{
					this.SendPropertyChanging();
					this._AttributesXml = value;
					this.SendPropertyChanged("AttributesXml");
				}
			}
		}
		
		/// <summary>
		/// Plain int column with no range check here, so any int, negative included, is accepted
		/// and saved.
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
					this.SendPropertyChanging();
					this._StockQuantity = value;
					this.SendPropertyChanged("StockQuantity");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AllowOutOfStockOrders", DbType="Bit NOT NULL")]
		public bool AllowOutOfStockOrders
		{
			get
			{
				return this._AllowOutOfStockOrders;
			}
			set
			{
				if ((this._AllowOutOfStockOrders != value))
				{
					this.SendPropertyChanging();
					this._AllowOutOfStockOrders = value;
					this.SendPropertyChanged("AllowOutOfStockOrders");
				}
			}
		}
		
		/// <summary>
		/// Sku, ManufacturerPartNumber and Gtin are nullable NVarChar(400) columns; a null string
		/// is stored as NULL.
		/// </summary>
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
					this.SendPropertyChanging();
					this._Sku = value;
					this.SendPropertyChanged("Sku");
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
					this.SendPropertyChanging();
					this._ManufacturerPartNumber = value;
					this.SendPropertyChanged("ManufacturerPartNumber");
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
					this.SendPropertyChanging();
					this._Gtin = value;
					this.SendPropertyChanged("Gtin");
				}
			}
		}
		
		/// <summary>
		/// Decimal(18,4) keeps 4 decimal places and up to 14 digits before the point, for example
		/// 12345.6789, and null is stored as NULL. The lifted != in the setter treats two nulls as
		/// equal, so setting null over null raises no events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OverriddenPrice", DbType="Decimal(18,4)")]
		public System.Nullable<decimal> OverriddenPrice
		{
			get
			{
				return this._OverriddenPrice;
			}
			set
			{
				if ((this._OverriddenPrice != value))
				{
					this.SendPropertyChanging();
					this._OverriddenPrice = value;
					this.SendPropertyChanged("OverriddenPrice");
				}
			}
		}
		
		/// <summary>
		/// NOT NULL int that defaults to 0 on a new object, so it is saved as 0 unless set.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NotifyAdminForQuantityBelow", DbType="Int NOT NULL")]
		public int NotifyAdminForQuantityBelow
		{
			get
			{
				return this._NotifyAdminForQuantityBelow;
			}
			set
			{
				if ((this._NotifyAdminForQuantityBelow != value))
				{
					this.SendPropertyChanging();
					this._NotifyAdminForQuantityBelow = value;
					this.SendPropertyChanged("NotifyAdminForQuantityBelow");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Fires before the field is overwritten, letting a listener copy the original value first.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Fires after the store, naming the property that changed.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
