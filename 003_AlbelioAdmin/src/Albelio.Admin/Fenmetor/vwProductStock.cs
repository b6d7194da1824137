/*
 * Maps each row of the database view dbo.vwProductStocks onto an object through LINQ to SQL
 * attribute mapping, so that a DataContext can query the view and hand back vwProductStock
 * instances. Each row pairs attribute-level stock columns (value id, name, quantity, SKU, GTIN,
 * notification threshold) with a wide set of product columns: catalog text, downloads, recurrence,
 * rental, shipping, tax, inventory, pricing, dimensions and availability. Every column names a
 * private backing field as its Storage, so materialization writes the fields directly and the
 * public setters run only when application code assigns. No column is marked as a primary key and
 * the class raises no change notifications, so instances behave as plain row snapshots.
 */
namespace Albelio.Admin.Fenmetor
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System;

	/// <summary>
	/// LINQ to SQL puts this view name, schema prefix included, into the FROM clause of every query
	/// on the class. If the view is renamed in the database but not here, queries fail when they
	/// run, not when the code compiles.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.vwProductStocks")]
	public class vwProductStock
	{
		
		/// <summary>
		/// One backing field follows for each mapped column. Each field is found by reflection
		/// through the exact string in its ColumnAttribute Storage value, so renaming a field
		/// without also changing that Storage string breaks the mapping the first time a query
		/// runs.
		/// </summary>
		private string _AttributeValueID;
		
		private string _AttributeName;
		
		/// <summary>
		/// Holds the attribute-level stock count. It is kept apart from _StockQuantity further
		/// down; the two come from separate columns, and nothing in this class sums them or keeps
		/// them in step.
		/// </summary>
		private int _AttributeStockQuantity;
		
		private bool _AllowOutOfStockOrders;
		
		private string _AttributeSKU;
		
		private string _AttributeGtin;
		
		/// <summary>
		/// This attribute-level threshold sits next to the product-level
		/// _NotifyAdminForQuantityBelow. This class compares neither of them with any quantity.
		/// </summary>
		private int _AttributeNotifyAdminForQuantityBelow;
		
		/// <summary>
		/// An ordinary int with no key role in the mapping, so nothing in this class assumes Id is
		/// unique across the rows the view returns.
		/// </summary>
		private int _Id;
		
		private int _ProductTypeId;
		
		private int _ParentGroupedProductId;
		
		private bool _VisibleIndividually;
		
		private string _Name;
		
		private string _ShortDescription;
		
		private string _FullDescription;
		
		private string _AdminComment;
		
		private int _ProductTemplateId;
		
		private int _VendorId;
		
		private bool _ShowOnHomePage;
		
		private string _MetaKeywords;
		
		private string _MetaDescription;
		
		private string _MetaTitle;
		
		private bool _AllowCustomerReviews;
		
		private int _ApprovedRatingSum;
		
		private int _NotApprovedRatingSum;
		
		private int _ApprovedTotalReviews;
		
		private int _NotApprovedTotalReviews;
		
		private bool _SubjectToAcl;
		
		private bool _LimitedToStores;
		
		private string _Sku;
		
		private string _ManufacturerPartNumber;
		
		private string _Gtin;
		
		private bool _IsGiftCard;
		
		private int _GiftCardTypeId;
		
		private bool _RequireOtherProducts;
		
		private string _RequiredProductIds;
		
		private bool _AutomaticallyAddRequiredProducts;
		
		private bool _IsDownload;
		
		private int _DownloadId;
		
		private bool _UnlimitedDownloads;
		
		private int _MaxNumberOfDownloads;
		
		/// <summary>
		/// One of the few nullable value-type fields. A database NULL stays null here instead of
		/// becoming 0, so readers must treat "no value" and 0 as two different cases.
		/// </summary>
		private System.Nullable<int> _DownloadExpirationDays;
		
		private int _DownloadActivationTypeId;
		
		private bool _HasSampleDownload;
		
		private int _SampleDownloadId;
		
		private bool _HasUserAgreement;
		
		private string _UserAgreementText;
		
		private bool _IsRecurring;
		
		private int _RecurringCycleLength;
		
		private int _RecurringCyclePeriodId;
		
		private int _RecurringTotalCycles;
		
		private bool _IsRental;
		
		private int _RentalPriceLength;
		
		private int _RentalPricePeriodId;
		
		private bool _IsShipEnabled;
		
		private bool _IsFreeShipping;
		
		private bool _ShipSeparately;
		
		/// <summary>
		/// The decimal fields are filled from Decimal(18,4) columns, so each value loaded from the
		/// view carries at most four fractional digits.
		/// </summary>
		private decimal _AdditionalShippingCharge;
		
		private int _DeliveryDateId;
		
		private bool _IsTaxExempt;
		
		private int _TaxCategoryId;
		
		private bool _IsTelecommunicationsOrBroadcastingOrElectronicServices;
		
		private int _ManageInventoryMethodId;
		
		private bool _UseMultipleWarehouses;
		
		private int _WarehouseId;
		
		private int _StockQuantity;
		
		private bool _DisplayStockAvailability;
		
		private bool _DisplayStockQuantity;
		
		private int _MinStockQuantity;

		private int _LowStockActivityId;
		
		private int _NotifyAdminForQuantityBelow;
		
		private int _BackorderModeId;
		
		private bool _AllowBackInStockSubscriptions;
		
		private int _OrderMinimumQuantity;
		
		private int _OrderMaximumQuantity;
		
		private string _AllowedQuantities;
		
		private bool _AllowAddingOnlyExistingAttributeCombinations;
		
		private bool _DisableBuyButton;
		
		private bool _DisableWishlistButton;
		
		private bool _AvailableForPreOrder;
		
		/// <summary>
		/// Nullable DateTime fields like this one keep a database NULL as null. By contrast,
		/// _CreatedOnUtc and _UpdatedOnUtc have no empty state and hold DateTime.MinValue until a
		/// row is loaded into them.
		/// </summary>
		private System.Nullable<System.DateTime> _PreOrderAvailabilityStartDateTimeUtc;
		
		private bool _CallForPrice;
		
		private decimal _Price;
		
		private decimal _OldPrice;
		
		private decimal _ProductCost;
		
		/// <summary>
		/// _SpecialPrice can be null, and that is distinct from 0m. A zero special price is a real
		/// value, while null means the column held no value.
		/// </summary>
		private System.Nullable<decimal> _SpecialPrice;
		
		private System.Nullable<System.DateTime> _SpecialPriceStartDateTimeUtc;
		
		private System.Nullable<System.DateTime> _SpecialPriceEndDateTimeUtc;
		
		private bool _CustomerEntersPrice;
		
		private decimal _MinimumCustomerEnteredPrice;
		
		private decimal _MaximumCustomerEnteredPrice;
		
		private bool _HasTierPrices;
		
		private bool _HasDiscountsApplied;
		
		private decimal _Weight;
		
		private decimal _Length;
		
		private decimal _Width;
		
		private decimal _Height;
		
		private System.Nullable<System.DateTime> _AvailableStartDateTimeUtc;
		
		private System.Nullable<System.DateTime> _AvailableEndDateTimeUtc;
		
		private int _DisplayOrder;
		
		private bool _Published;
		
		private bool _Deleted;
		
		private System.DateTime _CreatedOnUtc;
		
		private System.DateTime _UpdatedOnUtc;
		
		private bool _BasepriceEnabled;
		
		private decimal _BasepriceAmount;
		
		private int _BasepriceUnitId;
		
		private decimal _BasepriceBaseAmount;
		
		private int _BasepriceBaseUnitId;
		
		/// <summary>
		/// LINQ to SQL calls this parameterless constructor to create each row object before it
		/// writes the fields. The constructor sets nothing, so every field keeps its CLR default
		/// (null, 0, false, DateTime.MinValue) until the query result overwrites it. Replacing it
		/// with a constructor that needs arguments would stop materialization.
		/// </summary>
		public vwProductStock()
		{
		}
		
		/// <summary>
		/// The value id is mapped to NVarChar(MAX) and held as a string, so comparisons are
		/// textual: "12" and "012" count as different values here. The column allows NULL, so the
		/// property can be null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AttributeValueID", DbType="NVarChar(MAX)")]
		public string AttributeValueID
		{
			get
			{
				return this._AttributeValueID;
			}
			// Application code is the only caller of this setter, because Storage makes LINQ to
			// SQL write _AttributeValueID directly. The guard uses string value equality, so
			// assigning an equal string that is a different instance leaves the field as it was.
			set
			{
				if ((this._AttributeValueID != value))
				{
					this._AttributeValueID = value;
				}
			}
		}
		
		/// <summary>
		/// NOT NULL together with CanBeNull=false declares in the mapping that this column never
		/// holds null. The setter does not check for null, though, so code can still assign null
		/// without any error.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AttributeName", DbType="NVarChar(400) NOT NULL", CanBeNull=false)]
		public string AttributeName
		{
			get
			{
				return this._AttributeName;
			}
			set
			{
				if ((this._AttributeName != value))
				{
					this._AttributeName = value;
				}
			}
		}
		
		/// <summary>
		/// An Int NOT NULL column mapped onto a non-nullable int. If the view ever returns NULL
		/// here, LINQ to SQL throws during materialization rather than substituting 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AttributeStockQuantity", DbType="Int NOT NULL")]
		public int AttributeStockQuantity
		{
			get
			{
				return this._AttributeStockQuantity;
			}
			set
			{
				if ((this._AttributeStockQuantity != value))
				{
					this._AttributeStockQuantity = value;
				}
			}
		}
		
		/// <summary>
		/// SQL bit maps to bool, with 1 read as true and 0 as false. Because the property type is
		/// not nullable, a NULL would fail materialization in the same way as the int columns.
		/// </summary>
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
					this._AllowOutOfStockOrders = value;
				}
			}
		}
		
		/// <summary>
		/// Nullable string from an NVarChar(400) column. The setter does not enforce the
		/// 400-character limit, which exists only in the database column type.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AttributeSKU", DbType="NVarChar(400)")]
		public string AttributeSKU
		{
			get
			{
				return this._AttributeSKU;
			}
			set
			{
				if ((this._AttributeSKU != value))
				{
					this._AttributeSKU = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AttributeGtin", DbType="NVarChar(400)")]
		public string AttributeGtin
		{
			get
			{
				return this._AttributeGtin;
			}
			set
			{
				if ((this._AttributeGtin != value))
				{
					this._AttributeGtin = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AttributeNotifyAdminForQuantityBelow", DbType="Int NOT NULL")]
		public int AttributeNotifyAdminForQuantityBelow
		{
			get
			{
				return this._AttributeNotifyAdminForQuantityBelow;
			}
			set
			{
				if ((this._AttributeNotifyAdminForQuantityBelow != value))
				{
					this._AttributeNotifyAdminForQuantityBelow = value;
				}
			}
		}
		
		/// <summary>
		/// Because Id is mapped without IsPrimaryKey, LINQ to SQL keeps no identity for rows of
		/// this class. It does not cache or reuse instances by Id, and it refuses to insert, update
		/// or delete these objects through SubmitChanges.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", DbType="Int NOT NULL")]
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
					this._Id = value;
				}
			}
		}
		
		/// <summary>
		/// Type ids like this one are stored as raw ints. This class never converts them to an enum
		/// or checks their range, so any value the view returns is accepted as it is.
		/// </summary>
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
		
		/// <summary>
		/// Read as a raw int from a NOT NULL column. This class assigns no special meaning to 0 or
		/// to any other value.
		/// </summary>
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_VisibleIndividually", DbType="Bit NOT NULL")]
		public bool VisibleIndividually
		{
			get
			{
				return this._VisibleIndividually;
			}
			set
			{
				if ((this._VisibleIndividually != value))
				{
					this._VisibleIndividually = value;
				}
			}
		}
		
		/// <summary>
		/// Product-level name, declared non-null in the same way as AttributeName. The two name
		/// columns are independent, and this class never falls back from one to the other.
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
		
		/// <summary>
		/// NVarChar(MAX) text is loaded in full with every row, since no column here is
		/// delay-loaded. Querying many rows pulls all of the description text into memory unless
		/// the query projects only the columns it needs.
		/// </summary>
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
		
		/// <summary>
		/// Another NVarChar(MAX) column, loaded in full with every row on the same terms as the
		/// descriptions.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AdminComment", DbType="NVarChar(MAX)")]
		public string AdminComment
		{
			get
			{
				return this._AdminComment;
			}
			set
			{
				if ((this._AdminComment != value))
				{
					this._AdminComment = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductTemplateId", DbType="Int NOT NULL")]
		public int ProductTemplateId
		{
			get
			{
				return this._ProductTemplateId;
			}
			set
			{
				if ((this._ProductTemplateId != value))
				{
					this._ProductTemplateId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_VendorId", DbType="Int NOT NULL")]
		public int VendorId
		{
			get
			{
				return this._VendorId;
			}
			set
			{
				if ((this._VendorId != value))
				{
					this._VendorId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShowOnHomePage", DbType="Bit NOT NULL")]
		public bool ShowOnHomePage
		{
			get
			{
				return this._ShowOnHomePage;
			}
			set
			{
				if ((this._ShowOnHomePage != value))
				{
					this._ShowOnHomePage = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MetaKeywords", DbType="NVarChar(400)")]
		public string MetaKeywords
		{
			get
			{
				return this._MetaKeywords;
			}
			set
			{
				if ((this._MetaKeywords != value))
				{
					this._MetaKeywords = value;
				}
			}
		}
		
		/// <summary>
		/// Unlike MetaKeywords and MetaTitle, which are limited to 400 characters, MetaDescription
		/// is declared as NVarChar(MAX).
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MetaDescription", DbType="NVarChar(MAX)")]
		public string MetaDescription
		{
			get
			{
				return this._MetaDescription;
			}
			set
			{
				if ((this._MetaDescription != value))
				{
					this._MetaDescription = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MetaTitle", DbType="NVarChar(400)")]
		public string MetaTitle
		{
			get
			{
				return this._MetaTitle;
			}
			set
			{
				if ((this._MetaTitle != value))
				{
					this._MetaTitle = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AllowCustomerReviews", DbType="Bit NOT NULL")]
		public bool AllowCustomerReviews
		{
			get
			{
				return this._AllowCustomerReviews;
			}
			set
			{
				if ((this._AllowCustomerReviews != value))
				{
					this._AllowCustomerReviews = value;
				}
			}
		}
		
		/// <summary>
		/// The rating sum and the review count are separate int columns, and no average is computed
		/// here. A caller that works one out must avoid integer division: a sum of 14 over 4
		/// reviews gives 3 with ints but 3.5 with decimal or double.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ApprovedRatingSum", DbType="Int NOT NULL")]
		public int ApprovedRatingSum
		{
			get
			{
				return this._ApprovedRatingSum;
			}
			set
			{
				if ((this._ApprovedRatingSum != value))
				{
					this._ApprovedRatingSum = value;
				}
			}
		}
		
		/// <summary>
		/// The not-approved sum is kept separately from the approved sum. Adding the two together
		/// is left to the caller.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NotApprovedRatingSum", DbType="Int NOT NULL")]
		public int NotApprovedRatingSum
		{
			get
			{
				return this._NotApprovedRatingSum;
			}
			set
			{
				if ((this._NotApprovedRatingSum != value))
				{
					this._NotApprovedRatingSum = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ApprovedTotalReviews", DbType="Int NOT NULL")]
		public int ApprovedTotalReviews
		{
			get
			{
				return this._ApprovedTotalReviews;
			}
			set
			{
				if ((this._ApprovedTotalReviews != value))
				{
					this._ApprovedTotalReviews = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NotApprovedTotalReviews", DbType="Int NOT NULL")]
		public int NotApprovedTotalReviews
		{
			get
			{
				return this._NotApprovedTotalReviews;
			}
			set
			{
				if ((this._NotApprovedTotalReviews != value))
				{
					this._NotApprovedTotalReviews = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SubjectToAcl", DbType="Bit NOT NULL")]
		public bool SubjectToAcl
		{
			get
			{
				return this._SubjectToAcl;
			}
			set
			{
				if ((this._SubjectToAcl != value))
				{
					this._SubjectToAcl = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LimitedToStores", DbType="Bit NOT NULL")]
		public bool LimitedToStores
		{
			get
			{
				return this._LimitedToStores;
			}
			set
			{
				if ((this._LimitedToStores != value))
				{
					this._LimitedToStores = value;
				}
			}
		}
		
		/// <summary>
		/// This product-level Sku sits next to AttributeSKU. The two are distinct nullable columns,
		/// and this class never uses one in place of the other.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsGiftCard", DbType="Bit NOT NULL")]
		public bool IsGiftCard
		{
			get
			{
				return this._IsGiftCard;
			}
			set
			{
				if ((this._IsGiftCard != value))
				{
					this._IsGiftCard = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GiftCardTypeId", DbType="Int NOT NULL")]
		public int GiftCardTypeId
		{
			get
			{
				return this._GiftCardTypeId;
			}
			set
			{
				if ((this._GiftCardTypeId != value))
				{
					this._GiftCardTypeId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RequireOtherProducts", DbType="Bit NOT NULL")]
		public bool RequireOtherProducts
		{
			get
			{
				return this._RequireOtherProducts;
			}
			set
			{
				if ((this._RequireOtherProducts != value))
				{
					this._RequireOtherProducts = value;
				}
			}
		}
		
		/// <summary>
		/// Stored exactly as read, up to 1000 characters. This class does no parsing, so whatever
		/// list the string holds has to be split and validated by the caller.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RequiredProductIds", DbType="NVarChar(1000)")]
		public string RequiredProductIds
		{
			get
			{
				return this._RequiredProductIds;
			}
			set
			{
				if ((this._RequiredProductIds != value))
				{
					this._RequiredProductIds = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AutomaticallyAddRequiredProducts", DbType="Bit NOT NULL")]
		public bool AutomaticallyAddRequiredProducts
		{
			get
			{
				return this._AutomaticallyAddRequiredProducts;
			}
			set
			{
				if ((this._AutomaticallyAddRequiredProducts != value))
				{
					this._AutomaticallyAddRequiredProducts = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsDownload", DbType="Bit NOT NULL")]
		public bool IsDownload
		{
			get
			{
				return this._IsDownload;
			}
			set
			{
				if ((this._IsDownload != value))
				{
					this._IsDownload = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DownloadId", DbType="Int NOT NULL")]
		public int DownloadId
		{
			get
			{
				return this._DownloadId;
			}
			set
			{
				if ((this._DownloadId != value))
				{
					this._DownloadId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UnlimitedDownloads", DbType="Bit NOT NULL")]
		public bool UnlimitedDownloads
		{
			get
			{
				return this._UnlimitedDownloads;
			}
			set
			{
				if ((this._UnlimitedDownloads != value))
				{
					this._UnlimitedDownloads = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MaxNumberOfDownloads", DbType="Int NOT NULL")]
		public int MaxNumberOfDownloads
		{
			get
			{
				return this._MaxNumberOfDownloads;
			}
			set
			{
				if ((this._MaxNumberOfDownloads != value))
				{
					this._MaxNumberOfDownloads = value;
				}
			}
		}
		
		/// <summary>
		/// The nullable mapping lets a NULL column come through as null instead of failing the way
		/// the int columns would.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DownloadExpirationDays", DbType="Int")]
		public System.Nullable<int> DownloadExpirationDays
		{
			get
			{
				return this._DownloadExpirationDays;
			}
			// The setter uses lifted inequality. Assigning null when the field is already null
			// skips the write, while null compared with 5 counts as a change and is written.
			set
			{
				if ((this._DownloadExpirationDays != value))
				{
					this._DownloadExpirationDays = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DownloadActivationTypeId", DbType="Int NOT NULL")]
		public int DownloadActivationTypeId
		{
			get
			{
				return this._DownloadActivationTypeId;
			}
			set
			{
				if ((this._DownloadActivationTypeId != value))
				{
					this._DownloadActivationTypeId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HasSampleDownload", DbType="Bit NOT NULL")]
		public bool HasSampleDownload
		{
			get
			{
				return this._HasSampleDownload;
			}
			set
			{
				if ((this._HasSampleDownload != value))
				{
					this._HasSampleDownload = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SampleDownloadId", DbType="Int NOT NULL")]
		public int SampleDownloadId
		{
			get
			{
				return this._SampleDownloadId;
			}
			set
			{
				if ((this._SampleDownloadId != value))
				{
					this._SampleDownloadId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HasUserAgreement", DbType="Bit NOT NULL")]
		public bool HasUserAgreement
		{
			get
			{
				return this._HasUserAgreement;
			}
			set
			{
				if ((this._HasUserAgreement != value))
				{
					this._HasUserAgreement = value;
				}
			}
		}
		
		/// <summary>
		/// Unbounded text that is loaded with every row, like the other NVarChar(MAX) columns.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserAgreementText", DbType="NVarChar(MAX)")]
		public string UserAgreementText
		{
			get
			{
				return this._UserAgreementText;
			}
			set
			{
				if ((this._UserAgreementText != value))
				{
					this._UserAgreementText = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsRecurring", DbType="Bit NOT NULL")]
		public bool IsRecurring
		{
			get
			{
				return this._IsRecurring;
			}
			set
			{
				if ((this._IsRecurring != value))
				{
					this._IsRecurring = value;
				}
			}
		}
		
		/// <summary>
		/// Cycle length, period id and total cycles are three independent ints. This class never
		/// combines them, for example into a total duration.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RecurringCycleLength", DbType="Int NOT NULL")]
		public int RecurringCycleLength
		{
			get
			{
				return this._RecurringCycleLength;
			}
			set
			{
				if ((this._RecurringCycleLength != value))
				{
					this._RecurringCycleLength = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RecurringCyclePeriodId", DbType="Int NOT NULL")]
		public int RecurringCyclePeriodId
		{
			get
			{
				return this._RecurringCyclePeriodId;
			}
			set
			{
				if ((this._RecurringCyclePeriodId != value))
				{
					this._RecurringCyclePeriodId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RecurringTotalCycles", DbType="Int NOT NULL")]
		public int RecurringTotalCycles
		{
			get
			{
				return this._RecurringTotalCycles;
			}
			set
			{
				if ((this._RecurringTotalCycles != value))
				{
					this._RecurringTotalCycles = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsRental", DbType="Bit NOT NULL")]
		public bool IsRental
		{
			get
			{
				return this._IsRental;
			}
			set
			{
				if ((this._IsRental != value))
				{
					this._IsRental = value;
				}
			}
		}
		
		/// <summary>
		/// The rental length and the rental period id are two separate ints, and any combination of
		/// them is left to the caller.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RentalPriceLength", DbType="Int NOT NULL")]
		public int RentalPriceLength
		{
			get
			{
				return this._RentalPriceLength;
			}
			set
			{
				if ((this._RentalPriceLength != value))
				{
					this._RentalPriceLength = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RentalPricePeriodId", DbType="Int NOT NULL")]
		public int RentalPricePeriodId
		{
			get
			{
				return this._RentalPricePeriodId;
			}
			set
			{
				if ((this._RentalPricePeriodId != value))
				{
					this._RentalPricePeriodId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsShipEnabled", DbType="Bit NOT NULL")]
		public bool IsShipEnabled
		{
			get
			{
				return this._IsShipEnabled;
			}
			set
			{
				if ((this._IsShipEnabled != value))
				{
					this._IsShipEnabled = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsFreeShipping", DbType="Bit NOT NULL")]
		public bool IsFreeShipping
		{
			get
			{
				return this._IsFreeShipping;
			}
			set
			{
				if ((this._IsFreeShipping != value))
				{
					this._IsFreeShipping = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShipSeparately", DbType="Bit NOT NULL")]
		public bool ShipSeparately
		{
			get
			{
				return this._ShipSeparately;
			}
			set
			{
				if ((this._ShipSeparately != value))
				{
					this._ShipSeparately = value;
				}
			}
		}
		
		/// <summary>
		/// Values from a Decimal(18,4) column keep that scale. A stored 19.99 arrives as 19.9900m,
		/// which compares equal to 19.99m in the setter guard but prints as "19.9900" unless it is
		/// formatted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AdditionalShippingCharge", DbType="Decimal(18,4) NOT NULL")]
		public decimal AdditionalShippingCharge
		{
			get
			{
				return this._AdditionalShippingCharge;
			}
			// The decimal inequality ignores trailing zeros, so assigning 5.0m over 5.0000m counts
			// as no change and the field keeps its existing scale.
			set
			{
				if ((this._AdditionalShippingCharge != value))
				{
					this._AdditionalShippingCharge = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DeliveryDateId", DbType="Int NOT NULL")]
		public int DeliveryDateId
		{
			get
			{
				return this._DeliveryDateId;
			}
			set
			{
				if ((this._DeliveryDateId != value))
				{
					this._DeliveryDateId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsTaxExempt", DbType="Bit NOT NULL")]
		public bool IsTaxExempt
		{
			get
			{
				return this._IsTaxExempt;
			}
			set
			{
				if ((this._IsTaxExempt != value))
				{
					this._IsTaxExempt = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TaxCategoryId", DbType="Int NOT NULL")]
		public int TaxCategoryId
		{
			get
			{
				return this._TaxCategoryId;
			}
			set
			{
				if ((this._TaxCategoryId != value))
				{
					this._TaxCategoryId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsTelecommunicationsOrBroadcastingOrElectronicServices", DbType="Bit NOT NULL")]
		public bool IsTelecommunicationsOrBroadcastingOrElectronicServices
		{
			get
			{
				return this._IsTelecommunicationsOrBroadcastingOrElectronicServices;
			}
			set
			{
				if ((this._IsTelecommunicationsOrBroadcastingOrElectronicServices != value))
				{
					this._IsTelecommunicationsOrBroadcastingOrElectronicServices = value;
				}
			}
		}
		
		/// <summary>
		/// Held as a raw int id, with no translation or validation in this class.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ManageInventoryMethodId", DbType="Int NOT NULL")]
		public int ManageInventoryMethodId
		{
			get
			{
				return this._ManageInventoryMethodId;
			}
			set
			{
				if ((this._ManageInventoryMethodId != value))
				{
					this._ManageInventoryMethodId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UseMultipleWarehouses", DbType="Bit NOT NULL")]
		public bool UseMultipleWarehouses
		{
			get
			{
				return this._UseMultipleWarehouses;
			}
			set
			{
				if ((this._UseMultipleWarehouses != value))
				{
					this._UseMultipleWarehouses = value;
				}
			}
		}
		
		/// <summary>
		/// A single warehouse id is read next to the UseMultipleWarehouses flag. This class does
		/// not look at the flag, so the id is returned whichever way the flag is set.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_WarehouseId", DbType="Int NOT NULL")]
		public int WarehouseId
		{
			get
			{
				return this._WarehouseId;
			}
			set
			{
				if ((this._WarehouseId != value))
				{
					this._WarehouseId = value;
				}
			}
		}
		
		/// <summary>
		/// Product-level stock count from its own column. No invariant in this class ties it to
		/// AttributeStockQuantity, so the two can disagree in any given row.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisplayStockAvailability", DbType="Bit NOT NULL")]
		public bool DisplayStockAvailability
		{
			get
			{
				return this._DisplayStockAvailability;
			}
			set
			{
				if ((this._DisplayStockAvailability != value))
				{
					this._DisplayStockAvailability = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisplayStockQuantity", DbType="Bit NOT NULL")]
		public bool DisplayStockQuantity
		{
			get
			{
				return this._DisplayStockQuantity;
			}
			set
			{
				if ((this._DisplayStockQuantity != value))
				{
					this._DisplayStockQuantity = value;
				}
			}
		}
		
		/// <summary>
		/// Threshold values are only carried here. Whether StockQuantity has fallen below
		/// MinStockQuantity or NotifyAdminForQuantityBelow has to be checked by the caller.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MinStockQuantity", DbType="Int NOT NULL")]
		public int MinStockQuantity
		{
			get
			{
				return this._MinStockQuantity;
			}
			set
			{
				if ((this._MinStockQuantity != value))
				{
					this._MinStockQuantity = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LowStockActivityId", DbType="Int NOT NULL")]
		public int LowStockActivityId
		{
			get
			{
				return this._LowStockActivityId;
			}
			set
			{
				if ((this._LowStockActivityId != value))
				{
					this._LowStockActivityId = value;
				}
			}
		}
		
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
					this._NotifyAdminForQuantityBelow = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BackorderModeId", DbType="Int NOT NULL")]
		public int BackorderModeId
		{
			get
			{
				return this._BackorderModeId;
			}
			set
			{
				if ((this._BackorderModeId != value))
				{
					this._BackorderModeId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AllowBackInStockSubscriptions", DbType="Bit NOT NULL")]
		public bool AllowBackInStockSubscriptions
		{
			get
			{
				return this._AllowBackInStockSubscriptions;
			}
			set
			{
				if ((this._AllowBackInStockSubscriptions != value))
				{
					this._AllowBackInStockSubscriptions = value;
				}
			}
		}
		
		/// <summary>
		/// The minimum and maximum order quantities arrive as stored. Nothing here checks that the
		/// minimum is no greater than the maximum, or that either is positive.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OrderMinimumQuantity", DbType="Int NOT NULL")]
		public int OrderMinimumQuantity
		{
			get
			{
				return this._OrderMinimumQuantity;
			}
			set
			{
				if ((this._OrderMinimumQuantity != value))
				{
					this._OrderMinimumQuantity = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OrderMaximumQuantity", DbType="Int NOT NULL")]
		public int OrderMaximumQuantity
		{
			get
			{
				return this._OrderMaximumQuantity;
			}
			set
			{
				if ((this._OrderMaximumQuantity != value))
				{
					this._OrderMaximumQuantity = value;
				}
			}
		}
		
		/// <summary>
		/// A string of up to 1000 characters stored without parsing. Turning it into quantities is
		/// left to the caller.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AllowedQuantities", DbType="NVarChar(1000)")]
		public string AllowedQuantities
		{
			get
			{
				return this._AllowedQuantities;
			}
			set
			{
				if ((this._AllowedQuantities != value))
				{
					this._AllowedQuantities = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AllowAddingOnlyExistingAttributeCombinations", DbType="Bit NOT NULL")]
		public bool AllowAddingOnlyExistingAttributeCombinations
		{
			get
			{
				return this._AllowAddingOnlyExistingAttributeCombinations;
			}
			set
			{
				if ((this._AllowAddingOnlyExistingAttributeCombinations != value))
				{
					this._AllowAddingOnlyExistingAttributeCombinations = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisableBuyButton", DbType="Bit NOT NULL")]
		public bool DisableBuyButton
		{
			get
			{
				return this._DisableBuyButton;
			}
			set
			{
				if ((this._DisableBuyButton != value))
				{
					this._DisableBuyButton = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisableWishlistButton", DbType="Bit NOT NULL")]
		public bool DisableWishlistButton
		{
			get
			{
				return this._DisableWishlistButton;
			}
			set
			{
				if ((this._DisableWishlistButton != value))
				{
					this._DisableWishlistButton = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AvailableForPreOrder", DbType="Bit NOT NULL")]
		public bool AvailableForPreOrder
		{
			get
			{
				return this._AvailableForPreOrder;
			}
			set
			{
				if ((this._AvailableForPreOrder != value))
				{
					this._AvailableForPreOrder = value;
				}
			}
		}
		
		/// <summary>
		/// SQL datetime stores no kind or offset, so values load with DateTimeKind.Unspecified
		/// whatever the property name says. Use DateTime.SpecifyKind before converting between time
		/// zones.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PreOrderAvailabilityStartDateTimeUtc", DbType="DateTime")]
		public System.Nullable<System.DateTime> PreOrderAvailabilityStartDateTimeUtc
		{
			get
			{
				return this._PreOrderAvailabilityStartDateTimeUtc;
			}
			// A nullable DateTime comparison treats null against null as equal and null against
			// any date as a change, so moving between null and a date always writes the field.
			set
			{
				if ((this._PreOrderAvailabilityStartDateTimeUtc != value))
				{
					this._PreOrderAvailabilityStartDateTimeUtc = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CallForPrice", DbType="Bit NOT NULL")]
		public bool CallForPrice
		{
			get
			{
				return this._CallForPrice;
			}
			set
			{
				if ((this._CallForPrice != value))
				{
					this._CallForPrice = value;
				}
			}
		}
		
		/// <summary>
		/// Price, OldPrice and ProductCost are independent NOT NULL decimals. This class derives
		/// none of them from the others.
		/// </summary>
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
		/// This class does not decide whether the special price applies. The nullable start and end
		/// dates and the price itself are returned raw, and null in any of them simply means the
		/// column held no value.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SpecialPriceStartDateTimeUtc", DbType="DateTime")]
		public System.Nullable<System.DateTime> SpecialPriceStartDateTimeUtc
		{
			get
			{
				return this._SpecialPriceStartDateTimeUtc;
			}
			set
			{
				if ((this._SpecialPriceStartDateTimeUtc != value))
				{
					this._SpecialPriceStartDateTimeUtc = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SpecialPriceEndDateTimeUtc", DbType="DateTime")]
		public System.Nullable<System.DateTime> SpecialPriceEndDateTimeUtc
		{
			get
			{
				return this._SpecialPriceEndDateTimeUtc;
			}
			set
			{
				if ((this._SpecialPriceEndDateTimeUtc != value))
				{
					this._SpecialPriceEndDateTimeUtc = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerEntersPrice", DbType="Bit NOT NULL")]
		public bool CustomerEntersPrice
		{
			get
			{
				return this._CustomerEntersPrice;
			}
			set
			{
				if ((this._CustomerEntersPrice != value))
				{
					this._CustomerEntersPrice = value;
				}
			}
		}
		
		/// <summary>
		/// The minimum and maximum customer-entered prices are both NOT NULL decimals with no
		/// ordering check between them. A minimum of 10.0000 with a maximum of 5.0000 loads without
		/// error.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MinimumCustomerEnteredPrice", DbType="Decimal(18,4) NOT NULL")]
		public decimal MinimumCustomerEnteredPrice
		{
			get
			{
				return this._MinimumCustomerEnteredPrice;
			}
			set
			{
				if ((this._MinimumCustomerEnteredPrice != value))
				{
					this._MinimumCustomerEnteredPrice = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MaximumCustomerEnteredPrice", DbType="Decimal(18,4) NOT NULL")]
		public decimal MaximumCustomerEnteredPrice
		{
			get
			{
				return this._MaximumCustomerEnteredPrice;
			}
			set
			{
				if ((this._MaximumCustomerEnteredPrice != value))
				{
					this._MaximumCustomerEnteredPrice = value;
				}
			}
		}
		
		/// <summary>
		/// These flags are read as stored. Nothing here checks them against any tier-price or
		/// discount data.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HasTierPrices", DbType="Bit NOT NULL")]
		public bool HasTierPrices
		{
			get
			{
				return this._HasTierPrices;
			}
			set
			{
				if ((this._HasTierPrices != value))
				{
					this._HasTierPrices = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HasDiscountsApplied", DbType="Bit NOT NULL")]
		public bool HasDiscountsApplied
		{
			get
			{
				return this._HasDiscountsApplied;
			}
			set
			{
				if ((this._HasDiscountsApplied != value))
				{
					this._HasDiscountsApplied = value;
				}
			}
		}
		
		/// <summary>
		/// Weight and the three dimensions share the Decimal(18,4) scale. A value such as 2.5
		/// arrives as 2.5000m, and no unit conversion happens in this class.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Weight", DbType="Decimal(18,4) NOT NULL")]
		public decimal Weight
		{
			get
			{
				return this._Weight;
			}
			set
			{
				if ((this._Weight != value))
				{
					this._Weight = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Length", DbType="Decimal(18,4) NOT NULL")]
		public decimal Length
		{
			get
			{
				return this._Length;
			}
			set
			{
				if ((this._Length != value))
				{
					this._Length = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Width", DbType="Decimal(18,4) NOT NULL")]
		public decimal Width
		{
			get
			{
				return this._Width;
			}
			set
			{
				if ((this._Width != value))
				{
					this._Width = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Height", DbType="Decimal(18,4) NOT NULL")]
		public decimal Height
		{
			get
			{
				return this._Height;
			}
			set
			{
				if ((this._Height != value))
				{
					this._Height = value;
				}
			}
		}
		
		/// <summary>
		/// The availability window is two nullable dates with no rule that start comes before end.
		/// A null at either end just leaves that side of the window without a value.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AvailableStartDateTimeUtc", DbType="DateTime")]
		public System.Nullable<System.DateTime> AvailableStartDateTimeUtc
		{
			get
			{
				return this._AvailableStartDateTimeUtc;
			}
			set
			{
				if ((this._AvailableStartDateTimeUtc != value))
				{
					this._AvailableStartDateTimeUtc = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AvailableEndDateTimeUtc", DbType="DateTime")]
		public System.Nullable<System.DateTime> AvailableEndDateTimeUtc
		{
			get
			{
				return this._AvailableEndDateTimeUtc;
			}
			set
			{
				if ((this._AvailableEndDateTimeUtc != value))
				{
					this._AvailableEndDateTimeUtc = value;
				}
			}
		}
		
		/// <summary>
		/// A plain int read as stored. Any ordering by it happens in the query or in the caller.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisplayOrder", DbType="Int NOT NULL")]
		public int DisplayOrder
		{
			get
			{
				return this._DisplayOrder;
			}
			set
			{
				if ((this._DisplayOrder != value))
				{
					this._DisplayOrder = value;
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
		
		/// <summary>
		/// Rows whose Deleted flag is true are returned as well, since this class filters nothing.
		/// Queries must add their own condition on Deleted and on Published if they need to exclude
		/// rows.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Deleted", DbType="Bit NOT NULL")]
		public bool Deleted
		{
			get
			{
				return this._Deleted;
			}
			set
			{
				if ((this._Deleted != value))
				{
					this._Deleted = value;
				}
			}
		}
		
		/// <summary>
		/// SQL datetime accepts only years from 1753 onward and rounds to steps of roughly 3 ms, so
		/// 12:00:00.001 is stored as 12:00:00.000. Comparing this column against DateTime.MinValue
		/// in a query fails with an overflow when the parameter is sent.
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
		/// UpdatedOnUtc loads with DateTimeKind.Unspecified, the same as CreatedOnUtc, because the
		/// column carries no time zone information.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UpdatedOnUtc", DbType="DateTime NOT NULL")]
		public System.DateTime UpdatedOnUtc
		{
			get
			{
				return this._UpdatedOnUtc;
			}
			set
			{
				if ((this._UpdatedOnUtc != value))
				{
					this._UpdatedOnUtc = value;
				}
			}
		}
		
		/// <summary>
		/// This flag is independent of the amount and unit columns below it, which are read
		/// whatever its value.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BasepriceEnabled", DbType="Bit NOT NULL")]
		public bool BasepriceEnabled
		{
			get
			{
				return this._BasepriceEnabled;
			}
			set
			{
				if ((this._BasepriceEnabled != value))
				{
					this._BasepriceEnabled = value;
				}
			}
		}
		
		/// <summary>
		/// The base-price amounts are NOT NULL decimals with four fractional digits. The unit ids
		/// that go with them are separate raw ints that this class never resolves.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BasepriceAmount", DbType="Decimal(18,4) NOT NULL")]
		public decimal BasepriceAmount
		{
			get
			{
				return this._BasepriceAmount;
			}
			set
			{
				if ((this._BasepriceAmount != value))
				{
					this._BasepriceAmount = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BasepriceUnitId", DbType="Int NOT NULL")]
		public int BasepriceUnitId
		{
			get
			{
				return this._BasepriceUnitId;
			}
			set
			{
				if ((this._BasepriceUnitId != value))
				{
					this._BasepriceUnitId = value;
				}
			}
		}
		
		/// <summary>
		/// No ratio between BasepriceAmount and BasepriceBaseAmount is computed here. A caller that
		/// divides one by the other must handle a base amount of 0, which decimal division answers
		/// with DivideByZeroException.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BasepriceBaseAmount", DbType="Decimal(18,4) NOT NULL")]
		public decimal BasepriceBaseAmount
		{
			get
			{
				return this._BasepriceBaseAmount;
			}
			set
			{
				if ((this._BasepriceBaseAmount != value))
				{
					this._BasepriceBaseAmount = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BasepriceBaseUnitId", DbType="Int NOT NULL")]
		public int BasepriceBaseUnitId
		{
			get
			{
				return this._BasepriceBaseUnitId;
			}
			// As with every setter in this class, the guard only skips writing an equal value; no
			// event or flag records a change. A DataContext would not detect the assignment
			// anyway, because rows without a primary key are not tracked.
			set
			{
				if ((this._BasepriceBaseUnitId != value))
				{
					this._BasepriceBaseUnitId = value;
				}
			}
		}
	}
}
