/*
 * Maps each row of the dbo.vwOrderItems view to one flat object, with one property per view
 * column, so that a LINQ to SQL context can read a whole row in one query. LINQ to SQL first
 * creates the object with the empty constructor. It then writes each private field named by a
 * column's Storage, so filling an object from a row never runs the setters. Every public property
 * is a plain get/set over its own field, and the setter stores only a value that differs. The type
 * declares no primary key and no associations, so it is used for reading rows, not for writing
 * them back.
 */
using System;
using System.Data.SqlTypes;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq.Expressions;

namespace Albelio.Admin.Fenmetor
{
	/// <summary>
	/// No column here sets IsPrimaryKey, so LINQ to SQL keeps no identity for these rows. It
	/// refuses to insert or delete entities of a keyless type and does not track them for update.
	/// Changing a property in memory therefore never reaches the view, and each query builds new
	/// objects instead of reusing cached ones.
	/// </summary>
	[Table(Name = "dbo.vwOrderItems")]
    public class vwOrderItem
    {
		/// <summary>
		/// These fields are the Storage targets named in the Column attributes, and LINQ to SQL
		/// matches them by exact name. Renaming a field without updating its Storage string makes
		/// mapping fail at run time, not at compile time.
		/// </summary>
		private int _OrderItemId;
		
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
		
		private string _AttributesXml;
		
		/// <summary>
		/// Nullable fields match columns whose DbType lacks NOT NULL. Value-type fields that are
		/// not nullable need the view to never return NULL in that column; if it does, LINQ to SQL
		/// throws while filling the object and the whole query fails.
		/// </summary>
		private System.Nullable<decimal> _ItemWeight;
		
		private int _StoreId;
		
		private int _CustomerId;
		
		private int _BillingAddressId;
		
		private System.Nullable<int> _ShippingAddressId;
		
		private bool _PickUpInStore;
		
		private int _OrderStatusId;
		
		private int _ShippingStatusId;
		
		private int _PaymentStatusId;
		
		private string _PaymentMethodSystemName;
		
		private string _CustomerCurrencyCode;
		
		private decimal _CurrencyRate;
		
		private int _CustomerTaxDisplayTypeId;
		
		private string _VatNumber;
		
		private decimal _OrderSubtotalInclTax;
		
		private decimal _OrderSubtotalExclTax;
		
		private decimal _OrderSubTotalDiscountInclTax;
		
		private decimal _OrderSubTotalDiscountExclTax;
		
		private decimal _OrderShippingInclTax;
		
		private decimal _OrderShippingExclTax;
		
		private decimal _PaymentMethodAdditionalFeeInclTax;
		
		private decimal _PaymentMethodAdditionalFeeExclTax;
		
		private string _TaxRates;
		
		private decimal _OrderTax;
		
		private decimal _OrderDiscount;
		
		private decimal _OrderTotal;
		
		private decimal _RefundedAmount;
		
		private string _CardType;
		
		private System.Nullable<System.DateTime> _PaidDateUtc;
		
		private System.DateTime _CreatedOnUtc;
		
		private bool _OrderDeleted;
		
		private int _ProductTypeId;
		
		private int _ParentGroupedProductId;
		
		private string _Name;
		
		private string _StyleNumber;
		
		private string _ManufacturerPartNumber;
		
		private string _StyleGTIN;
		
		private int _ProductStockQty;
		
		private string _FullDescription;
		
		private string _ShortDescription;
		
		private decimal _Price;
		
		private decimal _OldPrice;
		
		private decimal _ProductCost;
		
		private System.Nullable<decimal> _SpecialPrice;
		
		private bool _Published;
		
		private bool _ProductDeleted;
		
		private decimal _AdditionalShippingCharge;
		
		private string _Username;
		
		private string _Email;

		private string _MemberRole;
		
		private string _ShippingMethod;
		
		private int _AddressId;
		
		private string _FirstName;
		
		private string _LastName;
		
		private string _Company;
		
		private System.Nullable<int> _CountryId;
		
		private System.Nullable<int> _StateProvinceId;
		
		private string _Address1;
		
		private string _Address2;
		
		private string _ZipPostalCode;
		
		private string _PhoneNumber;
		
		private string _FaxNumber;
		
		private string _CustomAttributes;
		
		private System.Nullable<int> _StockQuantity;
		
		private string _sku;

        private string _Gtin;

        /// <summary>
        /// LINQ to SQL needs this parameterless constructor to create objects before filling them.
        /// It sets nothing, so an object built in code holds 0, false, null or DateTime.MinValue
        /// until values are assigned.
        /// </summary>
        public vwOrderItem()
		{
        }
		
		/// <summary>
		/// With no Name given, the column name is the property name, so renaming this property
		/// changes which view column is read. DbType describes the database type, and the NOT NULL
		/// matches the non-nullable int.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OrderItemId", DbType="Int NOT NULL")]
		public int OrderItemId
		{
			get
			{
				return this._OrderItemId;
			}
			set
			{
				// The inequality check skips the assignment when the value is unchanged. No change
				// event is raised either way, so the check has no other effect. Every property
				// below follows the same pattern.
				if ((this._OrderItemId != value))
				{
					this._OrderItemId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OrderId", DbType="Int NOT NULL")]
		public int OrderId
		{
			get
			{
				return this._OrderId;
			}
			set
			{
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
		/// Decimal(18,4) keeps four decimal places and up to fourteen integer digits. A price held
		/// as 12.3456 reads back exactly, while the database itself stores only the rounded 12.3457
		/// for 12.34567. The other money columns marked Decimal(18,4) behave the same way.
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
		/// NVarChar(MAX) without CanBeNull=false leaves the string nullable, so this property is
		/// null when the view returns NULL. The other NVarChar(MAX) strings behave the same way.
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
		/// Held as the raw string from the view, and nothing in this type parses or checks it.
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
					this._AttributesXml = value;
				}
			}
		}
		
		/// <summary>
		/// Null when the column is NULL. Code that reads .Value must check HasValue first. The !=
		/// in the setter is lifted, so null compared with null counts as equal and nothing is
		/// assigned.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ItemWeight", DbType="Decimal(18,4)")]
		public System.Nullable<decimal> ItemWeight
		{
			get
			{
				return this._ItemWeight;
			}
			set
			{
				if ((this._ItemWeight != value))
				{
					this._ItemWeight = value;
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
					this._StoreId = value;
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
					this._CustomerId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BillingAddressId", DbType="Int NOT NULL")]
		public int BillingAddressId
		{
			get
			{
				return this._BillingAddressId;
			}
			set
			{
				if ((this._BillingAddressId != value))
				{
					this._BillingAddressId = value;
				}
			}
		}
		
		/// <summary>
		/// Nullable, unlike BillingAddressId above, so a row may carry no value here. Callers must
		/// handle null before using it as a key.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShippingAddressId", DbType="Int")]
		public System.Nullable<int> ShippingAddressId
		{
			get
			{
				return this._ShippingAddressId;
			}
			set
			{
				if ((this._ShippingAddressId != value))
				{
					this._ShippingAddressId = value;
				}
			}
		}
		
		/// <summary>
		/// A Bit NOT NULL column maps to bool, where 1 reads as true and 0 as false.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PickUpInStore", DbType="Bit NOT NULL")]
		public bool PickUpInStore
		{
			get
			{
				return this._PickUpInStore;
			}
			set
			{
				if ((this._PickUpInStore != value))
				{
					this._PickUpInStore = value;
				}
			}
		}
		
		/// <summary>
		/// Kept as a raw int. No enum or range check is applied here, so any integer the view
		/// returns is passed through. The same holds for ShippingStatusId and PaymentStatusId.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PaymentMethodSystemName", DbType="NVarChar(MAX)")]
		public string PaymentMethodSystemName
		{
			get
			{
				return this._PaymentMethodSystemName;
			}
			set
			{
				if ((this._PaymentMethodSystemName != value))
				{
					this._PaymentMethodSystemName = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerCurrencyCode", DbType="NVarChar(MAX)")]
		public string CustomerCurrencyCode
		{
			get
			{
				return this._CustomerCurrencyCode;
			}
			set
			{
				if ((this._CustomerCurrencyCode != value))
				{
					this._CustomerCurrencyCode = value;
				}
			}
		}
		
		/// <summary>
		/// Decimal(18,8) keeps eight decimal places, so a rate such as 1.23456789 survives intact.
		/// The money columns keep only four.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CurrencyRate", DbType="Decimal(18,8) NOT NULL")]
		public decimal CurrencyRate
		{
			get
			{
				return this._CurrencyRate;
			}
			set
			{
				if ((this._CurrencyRate != value))
				{
					this._CurrencyRate = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerTaxDisplayTypeId", DbType="Int NOT NULL")]
		public int CustomerTaxDisplayTypeId
		{
			get
			{
				return this._CustomerTaxDisplayTypeId;
			}
			set
			{
				if ((this._CustomerTaxDisplayTypeId != value))
				{
					this._CustomerTaxDisplayTypeId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_VatNumber", DbType="NVarChar(MAX)")]
		public string VatNumber
		{
			get
			{
				return this._VatNumber;
			}
			set
			{
				if ((this._VatNumber != value))
				{
					this._VatNumber = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OrderSubtotalInclTax", DbType="Decimal(18,4) NOT NULL")]
		public decimal OrderSubtotalInclTax
		{
			get
			{
				return this._OrderSubtotalInclTax;
			}
			set
			{
				if ((this._OrderSubtotalInclTax != value))
				{
					this._OrderSubtotalInclTax = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OrderSubtotalExclTax", DbType="Decimal(18,4) NOT NULL")]
		public decimal OrderSubtotalExclTax
		{
			get
			{
				return this._OrderSubtotalExclTax;
			}
			set
			{
				if ((this._OrderSubtotalExclTax != value))
				{
					this._OrderSubtotalExclTax = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OrderSubTotalDiscountInclTax", DbType="Decimal(18,4) NOT NULL")]
		public decimal OrderSubTotalDiscountInclTax
		{
			get
			{
				return this._OrderSubTotalDiscountInclTax;
			}
			set
			{
				if ((this._OrderSubTotalDiscountInclTax != value))
				{
					this._OrderSubTotalDiscountInclTax = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OrderSubTotalDiscountExclTax", DbType="Decimal(18,4) NOT NULL")]
		public decimal OrderSubTotalDiscountExclTax
		{
			get
			{
				return this._OrderSubTotalDiscountExclTax;
			}
			set
			{
				if ((this._OrderSubTotalDiscountExclTax != value))
				{
					this._OrderSubTotalDiscountExclTax = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OrderShippingInclTax", DbType="Decimal(18,4) NOT NULL")]
		public decimal OrderShippingInclTax
		{
			get
			{
				return this._OrderShippingInclTax;
			}
			set
			{
				if ((this._OrderShippingInclTax != value))
				{
					this._OrderShippingInclTax = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OrderShippingExclTax", DbType="Decimal(18,4) NOT NULL")]
		public decimal OrderShippingExclTax
		{
			get
			{
				return this._OrderShippingExclTax;
			}
			set
			{
				if ((this._OrderShippingExclTax != value))
				{
					this._OrderShippingExclTax = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PaymentMethodAdditionalFeeInclTax", DbType="Decimal(18,4) NOT NULL")]
		public decimal PaymentMethodAdditionalFeeInclTax
		{
			get
			{
				return this._PaymentMethodAdditionalFeeInclTax;
			}
			set
			{
				if ((this._PaymentMethodAdditionalFeeInclTax != value))
				{
					this._PaymentMethodAdditionalFeeInclTax = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PaymentMethodAdditionalFeeExclTax", DbType="Decimal(18,4) NOT NULL")]
		public decimal PaymentMethodAdditionalFeeExclTax
		{
			get
			{
				return this._PaymentMethodAdditionalFeeExclTax;
			}
			set
			{
				if ((this._PaymentMethodAdditionalFeeExclTax != value))
				{
					this._PaymentMethodAdditionalFeeExclTax = value;
				}
			}
		}
		
		/// <summary>
		/// Returned exactly as stored. This type does not split or interpret the text.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TaxRates", DbType="NVarChar(MAX)")]
		public string TaxRates
		{
			get
			{
				return this._TaxRates;
			}
			set
			{
				if ((this._TaxRates != value))
				{
					this._TaxRates = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OrderTax", DbType="Decimal(18,4) NOT NULL")]
		public decimal OrderTax
		{
			get
			{
				return this._OrderTax;
			}
			set
			{
				if ((this._OrderTax != value))
				{
					this._OrderTax = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OrderDiscount", DbType="Decimal(18,4) NOT NULL")]
		public decimal OrderDiscount
		{
			get
			{
				return this._OrderDiscount;
			}
			set
			{
				if ((this._OrderDiscount != value))
				{
					this._OrderDiscount = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OrderTotal", DbType="Decimal(18,4) NOT NULL")]
		public decimal OrderTotal
		{
			get
			{
				return this._OrderTotal;
			}
			set
			{
				if ((this._OrderTotal != value))
				{
					this._OrderTotal = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RefundedAmount", DbType="Decimal(18,4) NOT NULL")]
		public decimal RefundedAmount
		{
			get
			{
				return this._RefundedAmount;
			}
			set
			{
				if ((this._RefundedAmount != value))
				{
					this._RefundedAmount = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CardType", DbType="NVarChar(MAX)")]
		public string CardType
		{
			get
			{
				return this._CardType;
			}
			set
			{
				if ((this._CardType != value))
				{
					this._CardType = value;
				}
			}
		}
		
		/// <summary>
		/// Null when the column is NULL. The SQL datetime value is read with
		/// DateTimeKind.Unspecified, so nothing in this type marks it as UTC. SQL datetime also
		/// holds times only to about 3 ms and only from the year 1753 on.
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
				if ((this._PaidDateUtc != value))
				{
					this._PaidDateUtc = value;
				}
			}
		}
		
		/// <summary>
		/// Non-nullable, so a NULL in this column makes the query throw. Like PaidDateUtc, it is
		/// read with DateTimeKind.Unspecified.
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
		/// Read as a plain flag. This type filters nothing, so rows with this flag, ProductDeleted
		/// set or Published cleared are all returned unless the query adds its own Where.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OrderDeleted", DbType="Bit NOT NULL")]
		public bool OrderDeleted
		{
			get
			{
				return this._OrderDeleted;
			}
			set
			{
				if ((this._OrderDeleted != value))
				{
					this._OrderDeleted = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductTypeId", DbType="Int NOT NULL")]
		public int ProductTypeId
		{
			get
			{
				return this._ProductTypeId;
			}
			set
			{
				if ((this._ProductTypeId != value))
				{
					this._ProductTypeId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentGroupedProductId", DbType="Int NOT NULL")]
		public int ParentGroupedProductId
		{
			get
			{
				return this._ParentGroupedProductId;
			}
			set
			{
				if ((this._ParentGroupedProductId != value))
				{
					this._ParentGroupedProductId = value;
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false tells LINQ to SQL that this string is never null, which can shape how it
		/// translates null comparisons in queries. NVarChar(400) limits length only in the
		/// database; a longer string in memory is not cut.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StyleNumber", DbType="NVarChar(400)")]
		public string StyleNumber
		{
			get
			{
				return this._StyleNumber;
			}
			set
			{
				if ((this._StyleNumber != value))
				{
					this._StyleNumber = value;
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StyleGTIN", DbType="NVarChar(400)")]
		public string StyleGTIN
		{
			get
			{
				return this._StyleGTIN;
			}
			set
			{
				if ((this._StyleGTIN != value))
				{
					this._StyleGTIN = value;
				}
			}
		}
		
		/// <summary>
		/// Non-nullable int, separate from the nullable StockQuantity column further down. Each is
		/// read from its own view column, and this type does not relate the two.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductStockQty", DbType="Int NOT NULL")]
		public int ProductStockQty
		{
			get
			{
				return this._ProductStockQty;
			}
			set
			{
				if ((this._ProductStockQty != value))
				{
					this._ProductStockQty = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FullDescription", DbType="NVarChar(MAX)")]
		public string FullDescription
		{
			get
			{
				return this._FullDescription;
			}
			set
			{
				if ((this._FullDescription != value))
				{
					this._FullDescription = value;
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Price", DbType="Decimal(18,4) NOT NULL")]
		public decimal Price
		{
			get
			{
				return this._Price;
			}
			set
			{
				if ((this._Price != value))
				{
					this._Price = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OldPrice", DbType="Decimal(18,4) NOT NULL")]
		public decimal OldPrice
		{
			get
			{
				return this._OldPrice;
			}
			set
			{
				if ((this._OldPrice != value))
				{
					this._OldPrice = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductCost", DbType="Decimal(18,4) NOT NULL")]
		public decimal ProductCost
		{
			get
			{
				return this._ProductCost;
			}
			set
			{
				if ((this._ProductCost != value))
				{
					this._ProductCost = value;
				}
			}
		}
		
		/// <summary>
		/// Nullable, while Price and OldPrice are not. Nothing here picks between SpecialPrice and
		/// Price, so callers decide what a null means.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SpecialPrice", DbType="Decimal(18,4)")]
		public System.Nullable<decimal> SpecialPrice
		{
			get
			{
				return this._SpecialPrice;
			}
			set
			{
				if ((this._SpecialPrice != value))
				{
					this._SpecialPrice = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Published", DbType="Bit NOT NULL")]
		public bool Published
		{
			get
			{
				return this._Published;
			}
			set
			{
				if ((this._Published != value))
				{
					this._Published = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductDeleted", DbType="Bit NOT NULL")]
		public bool ProductDeleted
		{
			get
			{
				return this._ProductDeleted;
			}
			set
			{
				if ((this._ProductDeleted != value))
				{
					this._ProductDeleted = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AdditionalShippingCharge", DbType="Decimal(18,4) NOT NULL")]
		public decimal AdditionalShippingCharge
		{
			get
			{
				return this._AdditionalShippingCharge;
			}
			set
			{
				if ((this._AdditionalShippingCharge != value))
				{
					this._AdditionalShippingCharge = value;
				}
			}
		}
		
		/// <summary>
		/// The NVarChar(1000) length is a database limit only; the string is not checked or trimmed
		/// here. Email is mapped the same way.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Username", DbType="NVarChar(1000)")]
		public string Username
		{
			get
			{
				return this._Username;
			}
			set
			{
				if ((this._Username != value))
				{
					this._Username = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Email", DbType="NVarChar(1000)")]
		public string Email
		{
			get
			{
				return this._Email;
			}
			set
			{
				if ((this._Email != value))
				{
					this._Email = value;
				}
			}
		}

        /// <summary>
        /// The second string besides Name declared with CanBeNull=false. Its different attribute
        /// spacing has no effect on the mapping.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_MemberRole", DbType = "NVarChar(255) NOT NULL", CanBeNull = false)]
        public string MemberRole
		{
			get
			{
				return this._MemberRole;
			}
			set
			{
				if ((this._MemberRole != value))
				{
					this._MemberRole = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShippingMethod", DbType="NVarChar(MAX)")]
		public string ShippingMethod
		{
			get
			{
				return this._ShippingMethod;
			}
			set
			{
				if ((this._ShippingMethod != value))
				{
					this._ShippingMethod = value;
				}
			}
		}
		
		/// <summary>
		/// A non-nullable int read from its own column, separate from BillingAddressId and
		/// ShippingAddressId. This type does not link it to either.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AddressId", DbType="Int NOT NULL")]
		public int AddressId
		{
			get
			{
				return this._AddressId;
			}
			set
			{
				if ((this._AddressId != value))
				{
					this._AddressId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FirstName", DbType="NVarChar(MAX)")]
		public string FirstName
		{
			get
			{
				return this._FirstName;
			}
			set
			{
				if ((this._FirstName != value))
				{
					this._FirstName = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastName", DbType="NVarChar(MAX)")]
		public string LastName
		{
			get
			{
				return this._LastName;
			}
			set
			{
				if ((this._LastName != value))
				{
					this._LastName = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Company", DbType="NVarChar(MAX)")]
		public string Company
		{
			get
			{
				return this._Company;
			}
			set
			{
				if ((this._Company != value))
				{
					this._Company = value;
				}
			}
		}
		
		/// <summary>
		/// Nullable, like StateProvinceId below, so the view may return NULL here. Callers must
		/// check HasValue before using the value.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CountryId", DbType="Int")]
		public System.Nullable<int> CountryId
		{
			get
			{
				return this._CountryId;
			}
			set
			{
				if ((this._CountryId != value))
				{
					this._CountryId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StateProvinceId", DbType="Int")]
		public System.Nullable<int> StateProvinceId
		{
			get
			{
				return this._StateProvinceId;
			}
			set
			{
				if ((this._StateProvinceId != value))
				{
					this._StateProvinceId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Address1", DbType="NVarChar(MAX)")]
		public string Address1
		{
			get
			{
				return this._Address1;
			}
			set
			{
				if ((this._Address1 != value))
				{
					this._Address1 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Address2", DbType="NVarChar(MAX)")]
		public string Address2
		{
			get
			{
				return this._Address2;
			}
			set
			{
				if ((this._Address2 != value))
				{
					this._Address2 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ZipPostalCode", DbType="NVarChar(MAX)")]
		public string ZipPostalCode
		{
			get
			{
				return this._ZipPostalCode;
			}
			set
			{
				if ((this._ZipPostalCode != value))
				{
					this._ZipPostalCode = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PhoneNumber", DbType="NVarChar(MAX)")]
		public string PhoneNumber
		{
			get
			{
				return this._PhoneNumber;
			}
			set
			{
				if ((this._PhoneNumber != value))
				{
					this._PhoneNumber = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FaxNumber", DbType="NVarChar(MAX)")]
		public string FaxNumber
		{
			get
			{
				return this._FaxNumber;
			}
			set
			{
				if ((this._FaxNumber != value))
				{
					this._FaxNumber = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomAttributes", DbType="NVarChar(MAX)")]
		public string CustomAttributes
		{
			get
			{
				return this._CustomAttributes;
			}
			set
			{
				if ((this._CustomAttributes != value))
				{
					this._CustomAttributes = value;
				}
			}
		}
		
		/// <summary>
		/// Nullable int: null when the column is NULL. It is distinct from the non-nullable
		/// ProductStockQty, so a 0 there and a null here can appear in the same row.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StockQuantity", DbType="Int")]
		public System.Nullable<int> StockQuantity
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
		
		/// <summary>
		/// The lower-case property name is also the column name used in the generated SQL, since no
		/// Name is given. Renaming the property to Sku would change the column it reads.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_sku", DbType="NVarChar(400)")]
		public string sku
		{
			get
			{
				return this._sku;
			}
			set
			{
				if ((this._sku != value))
				{
					this._sku = value;
				}
			}
		}
		
		/// <summary>
		/// Read from its own Gtin column, separate from StyleGTIN above. Both are NVarChar(400) and
		/// may be null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Gtin", DbType="NVarChar(400)")]
		public string Gtin
		{
			get
			{
				return this._Gtin;
			}
			set
			{
				// Same unchanged-value check as every other setter; assigning here has no effect
				// beyond this object.
				if ((this._Gtin != value))
				{
					this._Gtin = value;
				}
			}
		}
	}
}
