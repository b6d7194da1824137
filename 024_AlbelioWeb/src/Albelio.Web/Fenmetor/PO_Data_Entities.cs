/*
 * Maps a back-in-stock subscription table for LINQ to SQL. NotifyMeDataContext opens a connection
 * and exposes that table through GetTable, and BackInStockSubscription is the row type whose
 * columns are described by attributes. Each property setter raises PropertyChanging before and
 * PropertyChanged after a real change. This lets the context track edits and send only modified
 * rows on SubmitChanges.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Albelio.Web.Fenmetor
{
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="ELBEZO")]
	public class NotifyMeDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// Built once and shared by every context created through the two constructors that take no
		/// mapping source; it reads the Table and Column attributes to map entity types.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
        public NotifyMeDataContext(string connection) : 
                base(connection, mappingSource)
        {
        }
        
        public NotifyMeDataContext(System.Data.IDbConnection connection) : 
                base(connection, mappingSource)
        {
        }
        
        /// <summary>
        /// These overloads use a caller-supplied mapping source instead of the shared
        /// attribute-based one.
        /// </summary>
        public NotifyMeDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
                base(connection, mappingSource)
        {
        }
        
        public NotifyMeDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
                base(connection, mappingSource)
        {
        }
		
		public System.Data.Linq.Table<global::Albelio.Web.Fenmetor.BackInStockSubscription> BackInStockSubscriptions
		{
			get
			{
				// Returns the context's table for this entity type; queries against it are
				// translated to SQL and run when enumerated.
				return this.GetTable<global::Albelio.Web.Fenmetor.BackInStockSubscription>();
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.BackInStockSubscription")]
	public class BackInStockSubscription : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name is passed on every PropertyChanging
		/// call, so each set needs no new allocation.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _StoreId;
		
		private int _ProductId;
		
		private int _CustomerId;
		
		private System.DateTime _CreatedOnUtc;
		
		private string _AttributeValueId;
		
		private int _Status;
		
		public BackInStockSubscription()
		{
		}
		
		/// <summary>
		/// Identity column: the database assigns the value, and AutoSync.OnInsert reads it back
		/// into Id once an insert is submitted. A new object's Id stays 0 until then.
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
				// The inequality check skips both events when the value is unchanged, so assigning
				// the same value does not mark the row modified.
				if ((this._Id != value))
				{
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StoreId", DbType="Int NOT NULL")]
		public int StoreId
		{
			get
			{
				return this._StoreId;
			}
			set
			{
				if ((this._StoreId != value))
				{
					this.SendPropertyChanging();
					this._StoreId = value;
					this.SendPropertyChanged("StoreId");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerId", DbType="Int NOT NULL")]
		public int CustomerId
		{
			get
			{
				return this._CustomerId;
			}
			set
			{
				if ((this._CustomerId != value))
				{
					this.SendPropertyChanging();
					this._CustomerId = value;
					this.SendPropertyChanged("CustomerId");
				}
			}
		}
		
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
					this.SendPropertyChanging();
					this._CreatedOnUtc = value;
					this.SendPropertyChanged("CreatedOnUtc");
				}
			}
		}
		
		/// <summary>
		/// The only nullable column here; a null string is stored as NULL.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AttributeValueId", DbType="VarChar(255)")]
		public string AttributeValueId
		{
			get
			{
				return this._AttributeValueId;
			}
			set
			{
				if ((this._AttributeValueId != value))
				{
					this.SendPropertyChanging();
					this._AttributeValueId = value;
					this.SendPropertyChanged("AttributeValueId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="Int NOT NULL")]
		public int Status
		{
			get
			{
				return this._Status;
			}
			set
			{
				if ((this._Status != value))
				{
					this.SendPropertyChanging();
					this._Status = value;
					this.SendPropertyChanged("Status");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before the field is overwritten, so a listener such as the tracking context can
		/// still capture the old value.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// A new args object per call carries the name of the property just stored.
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
