/*
 * Maps one row of the dbo.[Order] table to a LINQ to SQL entity, with one private field and one
 * public property per column, and a ColumnAttribute on each property naming the backing field, SQL
 * type and nullability. Every setter follows the same sequence: it returns early when the value is
 * unchanged, calls the column's Changing hook, raises PropertyChanging, writes the field, raises
 * PropertyChanged with the column's name, and finally calls the column's Changed hook. LINQ to SQL
 * reads and writes the private fields directly through the Storage names, so rows loaded from the
 * database fill the fields without running hooks or raising events. Assignments made through the
 * properties, by contrast, are announced to listeners as edits. The Id column is produced by the
 * database on insert and copied back afterwards.
 */
namespace Albelio.Services.Fenmetor.Orders
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.[Order]")]
	public partial class Order : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// The constructor assigns nothing, so a new order starts with every field at its CLR
		/// default: numeric columns at 0, bit columns false, strings and nullable columns null, and
		/// CreatedOnUtc at DateTime.MinValue. Value-typed NOT NULL columns such as StoreId or
		/// OrderStatusId are saved as 0 if never set. PaymentMethod and CreatedOnUtc need real
		/// values before the row can be saved, as explained at their properties.
		/// </summary>
		public Order()
		{
		}

		/// <summary>
		/// Each column has a pair of partial hooks that its setter calls around the write. Changing
		/// receives the incoming value while the field still holds the old one, and Changed runs
		/// after the field and PropertyChanged are updated. A partial method with no implementing
		/// declaration in another part of this class is dropped together with every call to it, so
		/// empty hooks cost nothing. An implementation that throws from Changing stops the
		/// assignment before any event is raised or the field changes.
		/// </summary>
		partial void OnIdChanging(int value);
		partial void OnIdChanged();
		partial void OnOrderGuidChanging(System.Guid value);
		partial void OnOrderGuidChanged();
		partial void OnStoreIdChanging(int value);
		partial void OnStoreIdChanged();
		partial void OnCustomerIdChanging(int value);
		partial void OnCustomerIdChanged();
		partial void OnBillingAddressIdChanging(int value);
		partial void OnBillingAddressIdChanged();
		/// <summary>
		/// Hooks for nullable columns receive a Nullable, so an implementation sees null when a
		/// caller clears ShippingAddressId and has to check HasValue before reading Value.
		/// </summary>
		partial void OnShippingAddressIdChanging(System.Nullable<int> value);
		partial void OnShippingAddressIdChanged();
		partial void OnPickUpInStoreChanging(bool value);
		partial void OnPickUpInStoreChanged();
		partial void OnOrderStatusIdChanging(int value);
		partial void OnOrderStatusIdChanged();
		partial void OnShippingStatusIdChanging(int value);
		partial void OnShippingStatusIdChanged();
		partial void OnPaymentStatusIdChanging(int value);
		partial void OnPaymentStatusIdChanged();
		partial void OnPaymentMethodSystemNameChanging(string value);
		partial void OnPaymentMethodSystemNameChanged();
		partial void OnCustomerCurrencyCodeChanging(string value);
		partial void OnCustomerCurrencyCodeChanged();
		partial void OnCurrencyRateChanging(decimal value);
		partial void OnCurrencyRateChanged();
		partial void OnCustomerTaxDisplayTypeIdChanging(int value);
		partial void OnCustomerTaxDisplayTypeIdChanged();
		partial void OnVatNumberChanging(string value);
		partial void OnVatNumberChanged();
		partial void OnOrderSubtotalInclTaxChanging(decimal value);
		partial void OnOrderSubtotalInclTaxChanged();
		partial void OnOrderSubtotalExclTaxChanging(decimal value);
		partial void OnOrderSubtotalExclTaxChanged();
		partial void OnOrderSubTotalDiscountInclTaxChanging(decimal value);
		partial void OnOrderSubTotalDiscountInclTaxChanged();
		partial void OnOrderSubTotalDiscountExclTaxChanging(decimal value);
		partial void OnOrderSubTotalDiscountExclTaxChanged();
		partial void OnOrderShippingInclTaxChanging(decimal value);
		partial void OnOrderShippingInclTaxChanged();
		partial void OnOrderShippingExclTaxChanging(decimal value);
		partial void OnOrderShippingExclTaxChanged();
		partial void OnPaymentMethodAdditionalFeeInclTaxChanging(decimal value);
		partial void OnPaymentMethodAdditionalFeeInclTaxChanged();
		partial void OnPaymentMethodAdditionalFeeExclTaxChanging(decimal value);
		partial void OnPaymentMethodAdditionalFeeExclTaxChanged();
		partial void OnTaxRatesChanging(string value);
		partial void OnTaxRatesChanged();
		partial void OnOrderTaxChanging(decimal value);
		partial void OnOrderTaxChanged();
		partial void OnOrderDiscountChanging(decimal value);
		partial void OnOrderDiscountChanged();
		partial void OnOrderTotalChanging(decimal value);
		partial void OnOrderTotalChanged();
		partial void OnRefundedAmountChanging(decimal value);
		partial void OnRefundedAmountChanged();
		partial void OnRewardPointsWereAddedChanging(bool value);
		partial void OnRewardPointsWereAddedChanged();
		partial void OnCheckoutAttributeDescriptionChanging(string value);
		partial void OnCheckoutAttributeDescriptionChanged();
		partial void OnCheckoutAttributesXmlChanging(string value);
		partial void OnCheckoutAttributesXmlChanged();
		partial void OnCustomerLanguageIdChanging(int value);
		partial void OnCustomerLanguageIdChanged();
		partial void OnAffiliateIdChanging(int value);
		partial void OnAffiliateIdChanged();
		partial void OnCustomerIpChanging(string value);
		partial void OnCustomerIpChanged();
		partial void OnAllowStoringCreditCardNumberChanging(bool value);
		partial void OnAllowStoringCreditCardNumberChanged();
		partial void OnCardTypeChanging(string value);
		partial void OnCardTypeChanged();
		partial void OnCardNameChanging(string value);
		partial void OnCardNameChanged();
		partial void OnCardNumberChanging(string value);
		partial void OnCardNumberChanged();
		partial void OnMaskedCreditCardNumberChanging(string value);
		partial void OnMaskedCreditCardNumberChanged();
		partial void OnCardCvv2Changing(string value);
		partial void OnCardCvv2Changed();
		partial void OnCardExpirationMonthChanging(string value);
		partial void OnCardExpirationMonthChanged();
		partial void OnCardExpirationYearChanging(string value);
		partial void OnCardExpirationYearChanged();
		partial void OnAuthorizationTransactionIdChanging(string value);
		partial void OnAuthorizationTransactionIdChanged();
		partial void OnAuthorizationTransactionCodeChanging(string value);
		partial void OnAuthorizationTransactionCodeChanged();
		partial void OnAuthorizationTransactionResultChanging(string value);
		partial void OnAuthorizationTransactionResultChanged();
		partial void OnCaptureTransactionIdChanging(string value);
		partial void OnCaptureTransactionIdChanged();
		partial void OnCaptureTransactionResultChanging(string value);
		partial void OnCaptureTransactionResultChanged();
		partial void OnSubscriptionTransactionIdChanging(string value);
		partial void OnSubscriptionTransactionIdChanged();
		/// <summary>
		/// PaidDateUtc's hook likewise gets null when the paid date is cleared, and it sees the
		/// value exactly as assigned, before any rounding the database later applies to its
		/// datetime column.
		/// </summary>
		partial void OnPaidDateUtcChanging(System.Nullable<System.DateTime> value);
		partial void OnPaidDateUtcChanged();
		partial void OnShippingMethodChanging(string value);
		partial void OnShippingMethodChanged();
		partial void OnShippingRateComputationMethodSystemNameChanging(string value);
		partial void OnShippingRateComputationMethodSystemNameChanged();
		partial void OnCustomValuesXmlChanging(string value);
		partial void OnCustomValuesXmlChanged();
		partial void OnDeletedChanging(bool value);
		partial void OnDeletedChanged();
		partial void OnCreatedOnUtcChanging(System.DateTime value);
		partial void OnCreatedOnUtcChanged();
		partial void OnConfirmPaymentChanging(System.Nullable<int> value);
		partial void OnConfirmPaymentChanged();
		partial void OnConfirmPaymentBankAccountNameChanging(string value);
		partial void OnConfirmPaymentBankAccountNameChanged();
		partial void OnConfirmPaymentBankAccountNumberChanging(string value);
		partial void OnConfirmPaymentBankAccountNumberChanged();
		partial void OnConfirmPaymentAmountChanging(System.Nullable<decimal> value);
		partial void OnConfirmPaymentAmountChanged();
		partial void OnConfirmPaymentBankReceiverChanging(string value);
		partial void OnConfirmPaymentBankReceiverChanged();
		partial void OnConfirmPaymentDateChanging(System.Nullable<System.DateTime> value);
		partial void OnConfirmPaymentDateChanged();
		partial void OnConfirmPaymentSubmittedDateChanging(System.Nullable<System.DateTime> value);
		partial void OnConfirmPaymentSubmittedDateChanged();
		partial void OnPaymentMethodChanging(string value);
		partial void OnPaymentMethodChanged();

		/// <summary>
		/// Backing fields named by each ColumnAttribute's Storage. LINQ to SQL fills these fields
		/// directly when materializing query results and reads them when building INSERT or UPDATE
		/// statements, so values loaded from the database never pass through the setters, their
		/// hooks or the change events.
		/// </summary>
		private int _Id;

		private System.Guid _OrderGuid;

		private int _StoreId;

		private int _CustomerId;

		private int _BillingAddressId;

		/// <summary>
		/// Nullable because the ShippingAddressId column is declared Int without NOT NULL, so a row
		/// may carry no shipping address id; BillingAddressId, by contrast, is a plain int and
		/// stays 0 until assigned.
		/// </summary>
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

		private bool _RewardPointsWereAdded;

		private string _CheckoutAttributeDescription;

		private string _CheckoutAttributesXml;

		private int _CustomerLanguageId;

		private int _AffiliateId;

		private string _CustomerIp;

		private bool _AllowStoringCreditCardNumber;

		private string _CardType;

		private string _CardName;

		private string _CardNumber;

		private string _MaskedCreditCardNumber;

		private string _CardCvv2;

		private string _CardExpirationMonth;

		private string _CardExpirationYear;

		private string _AuthorizationTransactionId;

		private string _AuthorizationTransactionCode;

		private string _AuthorizationTransactionResult;

		private string _CaptureTransactionId;

		private string _CaptureTransactionResult;

		private string _SubscriptionTransactionId;

		private System.Nullable<System.DateTime> _PaidDateUtc;

		private string _ShippingMethod;

		private string _ShippingRateComputationMethodSystemName;

		private string _CustomValuesXml;

		private bool _Deleted;

		/// <summary>
		/// A plain DateTime, not nullable, because its column is NOT NULL; its default,
		/// DateTime.MinValue, lies below the lowest date that SQL Server's datetime type accepts.
		/// </summary>
		private System.DateTime _CreatedOnUtc;

		private System.Nullable<int> _ConfirmPayment;

		private string _ConfirmPaymentBankAccountName;

		private string _ConfirmPaymentBankAccountNumber;

		/// <summary>
		/// decimal? for a Decimal(18,0) column: in memory it can hold fractions, but the column
		/// keeps none, so the value read back after saving may differ from the one assigned.
		/// </summary>
		private System.Nullable<decimal> _ConfirmPaymentAmount;

		private string _ConfirmPaymentBankReceiver;

		private System.Nullable<System.DateTime> _ConfirmPaymentDate;

		private System.Nullable<System.DateTime> _ConfirmPaymentSubmittedDate;

		/// <summary>
		/// Backs a non-null VarChar(50) column, unlike PaymentMethodSystemName, which is an
		/// NVarChar(MAX) that may be null.
		/// </summary>
		private string _PaymentMethod;

		/// <summary>
		/// Id is the primary key and an IDENTITY column. IsDbGenerated makes LINQ to SQL leave it
		/// out of INSERT statements, and AutoSync.OnInsert makes it read the new identity back into
		/// _Id right after the insert. Before insertion a new Order therefore has Id 0, and any
		/// value assigned beforehand is not what the row receives.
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
				// The guard makes assigning the current value a no-op: no hook runs, no event
				// fires, and change tracking is never told the object is about to change.
				if ((this._Id != value))
				{
					// The order of these five steps matters. The Changing hook and
					// PropertyChanging run while _Id still holds the old value, so a change
					// tracker listening to PropertyChanging can copy the original values first.
					// PropertyChanged and the Changed hook run after the write, so their handlers
					// read the new value through the getter. Moving the write ahead of
					// SendPropertyChanging would let the tracker record the new value as the
					// original and lose the edit.
					this.OnIdChanging(value);
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
					this.OnIdChanged();
				}
			}
		}

		/// <summary>
		/// OrderGuid is NOT NULL but not marked as database-generated, so whatever _OrderGuid holds
		/// when the row is inserted is what gets stored; the constructor assigns nothing, so
		/// callers set it themselves.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OrderGuid", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid OrderGuid
		{
			get
			{
				return this._OrderGuid;
			}
			set
			{
				// Guid's != compares the whole value, so assigning a separately created Guid with
				// the same value counts as no change.
				if ((this._OrderGuid != value))
				{
					this.OnOrderGuidChanging(value);
					this.SendPropertyChanging();
					this._OrderGuid = value;
					this.SendPropertyChanged("OrderGuid");
					this.OnOrderGuidChanged();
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
					this.OnStoreIdChanging(value);
					this.SendPropertyChanging();
					this._StoreId = value;
					this.SendPropertyChanged("StoreId");
					this.OnStoreIdChanged();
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
					this.OnCustomerIdChanging(value);
					this.SendPropertyChanging();
					this._CustomerId = value;
					this.SendPropertyChanged("CustomerId");
					this.OnCustomerIdChanged();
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
					this.OnBillingAddressIdChanging(value);
					this.SendPropertyChanging();
					this._BillingAddressId = value;
					this.SendPropertyChanged("BillingAddressId");
					this.OnBillingAddressIdChanged();
				}
			}
		}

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
					this.OnShippingAddressIdChanging(value);
					this.SendPropertyChanging();
					this._ShippingAddressId = value;
					this.SendPropertyChanged("ShippingAddressId");
					this.OnShippingAddressIdChanged();
				}
			}
		}

		/// <summary>
		/// Bit NOT NULL columns map to plain bool. PickUpInStore and ShippingAddressId are
		/// independent here: no setter clears the shipping address when store pickup is chosen, and
		/// none does the reverse.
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
					this.OnPickUpInStoreChanging(value);
					this.SendPropertyChanging();
					this._PickUpInStore = value;
					this.SendPropertyChanged("PickUpInStore");
					this.OnPickUpInStoreChanged();
				}
			}
		}

		/// <summary>
		/// OrderStatusId, ShippingStatusId and PaymentStatusId are bare ints. This class checks no
		/// range or allowed set, so any int reaches the column, and the meaning of the numbers is
		/// left to the code that reads them.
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
					this.OnOrderStatusIdChanging(value);
					this.SendPropertyChanging();
					this._OrderStatusId = value;
					this.SendPropertyChanged("OrderStatusId");
					this.OnOrderStatusIdChanged();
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
					this.OnShippingStatusIdChanging(value);
					this.SendPropertyChanging();
					this._ShippingStatusId = value;
					this.SendPropertyChanged("ShippingStatusId");
					this.OnShippingStatusIdChanged();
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
					this.OnPaymentStatusIdChanging(value);
					this.SendPropertyChanging();
					this._PaymentStatusId = value;
					this.SendPropertyChanged("PaymentStatusId");
					this.OnPaymentStatusIdChanged();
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
				// String != compares contents ordinally, not references, so a new string with the
				// same characters is no change. Null and "" differ, so switching between them
				// raises both events. Casing counts too: "abc" replacing "ABC" is a change.
				if ((this._PaymentMethodSystemName != value))
				{
					this.OnPaymentMethodSystemNameChanging(value);
					this.SendPropertyChanging();
					this._PaymentMethodSystemName = value;
					this.SendPropertyChanged("PaymentMethodSystemName");
					this.OnPaymentMethodSystemNameChanged();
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
					this.OnCustomerCurrencyCodeChanging(value);
					this.SendPropertyChanging();
					this._CustomerCurrencyCode = value;
					this.SendPropertyChanged("CustomerCurrencyCode");
					this.OnCustomerCurrencyCodeChanged();
				}
			}
		}

		/// <summary>
		/// CurrencyRate uses Decimal(18,8), four more fractional digits than the money columns'
		/// Decimal(18,4). A rate such as 0.00012345 survives a round trip intact here, but would
		/// lose its last digits in a money column; digits past the eighth are not kept even here.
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
				// Decimal != compares numeric value and ignores scale, so 1.50m replacing 1.5m is
				// no change and raises nothing, even though the two print differently.
				if ((this._CurrencyRate != value))
				{
					this.OnCurrencyRateChanging(value);
					this.SendPropertyChanging();
					this._CurrencyRate = value;
					this.SendPropertyChanged("CurrencyRate");
					this.OnCurrencyRateChanged();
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
					this.OnCustomerTaxDisplayTypeIdChanging(value);
					this.SendPropertyChanging();
					this._CustomerTaxDisplayTypeId = value;
					this.SendPropertyChanged("CustomerTaxDisplayTypeId");
					this.OnCustomerTaxDisplayTypeIdChanged();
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
					this.OnVatNumberChanging(value);
					this.SendPropertyChanging();
					this._VatNumber = value;
					this.SendPropertyChanged("VatNumber");
					this.OnVatNumberChanged();
				}
			}
		}

		/// <summary>
		/// The money columns are Decimal(18,4): up to 14 integer and 4 fractional digits. A decimal
		/// in memory can carry more, so 19.99995 assigned here comes back from the database with
		/// only four decimals. A later comparison against a freshly computed value may then see a
		/// difference that nobody edited.
		/// </summary>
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
					this.OnOrderSubtotalInclTaxChanging(value);
					this.SendPropertyChanging();
					this._OrderSubtotalInclTax = value;
					this.SendPropertyChanged("OrderSubtotalInclTax");
					this.OnOrderSubtotalInclTaxChanged();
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
					this.OnOrderSubtotalExclTaxChanging(value);
					this.SendPropertyChanging();
					this._OrderSubtotalExclTax = value;
					this.SendPropertyChanged("OrderSubtotalExclTax");
					this.OnOrderSubtotalExclTaxChanged();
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
					this.OnOrderSubTotalDiscountInclTaxChanging(value);
					this.SendPropertyChanging();
					this._OrderSubTotalDiscountInclTax = value;
					this.SendPropertyChanged("OrderSubTotalDiscountInclTax");
					this.OnOrderSubTotalDiscountInclTaxChanged();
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
					this.OnOrderSubTotalDiscountExclTaxChanging(value);
					this.SendPropertyChanging();
					this._OrderSubTotalDiscountExclTax = value;
					this.SendPropertyChanged("OrderSubTotalDiscountExclTax");
					this.OnOrderSubTotalDiscountExclTaxChanged();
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
					this.OnOrderShippingInclTaxChanging(value);
					this.SendPropertyChanging();
					this._OrderShippingInclTax = value;
					this.SendPropertyChanged("OrderShippingInclTax");
					this.OnOrderShippingInclTaxChanged();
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
					this.OnOrderShippingExclTaxChanging(value);
					this.SendPropertyChanging();
					this._OrderShippingExclTax = value;
					this.SendPropertyChanged("OrderShippingExclTax");
					this.OnOrderShippingExclTaxChanged();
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
					this.OnPaymentMethodAdditionalFeeInclTaxChanging(value);
					this.SendPropertyChanging();
					this._PaymentMethodAdditionalFeeInclTax = value;
					this.SendPropertyChanged("PaymentMethodAdditionalFeeInclTax");
					this.OnPaymentMethodAdditionalFeeInclTaxChanged();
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
					this.OnPaymentMethodAdditionalFeeExclTaxChanging(value);
					this.SendPropertyChanging();
					this._PaymentMethodAdditionalFeeExclTax = value;
					this.SendPropertyChanged("PaymentMethodAdditionalFeeExclTax");
					this.OnPaymentMethodAdditionalFeeExclTaxChanged();
				}
			}
		}

		/// <summary>
		/// TaxRates is a free-form NVarChar(MAX) string; this class neither parses nor validates
		/// it, so any text, including null, is stored as given.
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
					this.OnTaxRatesChanging(value);
					this.SendPropertyChanging();
					this._TaxRates = value;
					this.SendPropertyChanged("TaxRates");
					this.OnTaxRatesChanged();
				}
			}
		}

		/// <summary>
		/// No setter here derives one amount from another. OrderTotal is stored exactly as assigned
		/// and is not recomputed from the subtotal, shipping, payment fee, tax and discount
		/// columns, so keeping them consistent falls to whoever assigns them.
		/// </summary>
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
					this.OnOrderTaxChanging(value);
					this.SendPropertyChanging();
					this._OrderTax = value;
					this.SendPropertyChanged("OrderTax");
					this.OnOrderTaxChanged();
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
					this.OnOrderDiscountChanging(value);
					this.SendPropertyChanging();
					this._OrderDiscount = value;
					this.SendPropertyChanged("OrderDiscount");
					this.OnOrderDiscountChanged();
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
					this.OnOrderTotalChanging(value);
					this.SendPropertyChanging();
					this._OrderTotal = value;
					this.SendPropertyChanged("OrderTotal");
					this.OnOrderTotalChanged();
				}
			}
		}

		/// <summary>
		/// RefundedAmount accepts any decimal; nothing here compares it with OrderTotal or rejects
		/// negative values.
		/// </summary>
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
					this.OnRefundedAmountChanging(value);
					this.SendPropertyChanging();
					this._RefundedAmount = value;
					this.SendPropertyChanged("RefundedAmount");
					this.OnRefundedAmountChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RewardPointsWereAdded", DbType="Bit NOT NULL")]
		public bool RewardPointsWereAdded
		{
			get
			{
				return this._RewardPointsWereAdded;
			}
			set
			{
				if ((this._RewardPointsWereAdded != value))
				{
					this.OnRewardPointsWereAddedChanging(value);
					this.SendPropertyChanging();
					this._RewardPointsWereAdded = value;
					this.SendPropertyChanged("RewardPointsWereAdded");
					this.OnRewardPointsWereAddedChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CheckoutAttributeDescription", DbType="NVarChar(MAX)")]
		public string CheckoutAttributeDescription
		{
			get
			{
				return this._CheckoutAttributeDescription;
			}
			set
			{
				if ((this._CheckoutAttributeDescription != value))
				{
					this.OnCheckoutAttributeDescriptionChanging(value);
					this.SendPropertyChanging();
					this._CheckoutAttributeDescription = value;
					this.SendPropertyChanged("CheckoutAttributeDescription");
					this.OnCheckoutAttributeDescriptionChanged();
				}
			}
		}

		/// <summary>
		/// CheckoutAttributesXml and CustomValuesXml are plain strings; the setters don't parse
		/// them, so any text, well-formed or not, is stored as given.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CheckoutAttributesXml", DbType="NVarChar(MAX)")]
		public string CheckoutAttributesXml
		{
			get
			{
				return this._CheckoutAttributesXml;
			}
			set
			{
				if ((this._CheckoutAttributesXml != value))
				{
					this.OnCheckoutAttributesXmlChanging(value);
					this.SendPropertyChanging();
					this._CheckoutAttributesXml = value;
					this.SendPropertyChanged("CheckoutAttributesXml");
					this.OnCheckoutAttributesXmlChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerLanguageId", DbType="Int NOT NULL")]
		public int CustomerLanguageId
		{
			get
			{
				return this._CustomerLanguageId;
			}
			set
			{
				if ((this._CustomerLanguageId != value))
				{
					this.OnCustomerLanguageIdChanging(value);
					this.SendPropertyChanging();
					this._CustomerLanguageId = value;
					this.SendPropertyChanged("CustomerLanguageId");
					this.OnCustomerLanguageIdChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AffiliateId", DbType="Int NOT NULL")]
		public int AffiliateId
		{
			get
			{
				return this._AffiliateId;
			}
			set
			{
				if ((this._AffiliateId != value))
				{
					this.OnAffiliateIdChanging(value);
					this.SendPropertyChanging();
					this._AffiliateId = value;
					this.SendPropertyChanged("AffiliateId");
					this.OnAffiliateIdChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerIp", DbType="NVarChar(MAX)")]
		public string CustomerIp
		{
			get
			{
				return this._CustomerIp;
			}
			set
			{
				if ((this._CustomerIp != value))
				{
					this.OnCustomerIpChanging(value);
					this.SendPropertyChanging();
					this._CustomerIp = value;
					this.SendPropertyChanged("CustomerIp");
					this.OnCustomerIpChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AllowStoringCreditCardNumber", DbType="Bit NOT NULL")]
		public bool AllowStoringCreditCardNumber
		{
			get
			{
				return this._AllowStoringCreditCardNumber;
			}
			set
			{
				if ((this._AllowStoringCreditCardNumber != value))
				{
					this.OnAllowStoringCreditCardNumberChanging(value);
					this.SendPropertyChanging();
					this._AllowStoringCreditCardNumber = value;
					this.SendPropertyChanged("AllowStoringCreditCardNumber");
					this.OnAllowStoringCreditCardNumberChanged();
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
					this.OnCardTypeChanging(value);
					this.SendPropertyChanging();
					this._CardType = value;
					this.SendPropertyChanged("CardType");
					this.OnCardTypeChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CardName", DbType="NVarChar(MAX)")]
		public string CardName
		{
			get
			{
				return this._CardName;
			}
			set
			{
				if ((this._CardName != value))
				{
					this.OnCardNameChanging(value);
					this.SendPropertyChanging();
					this._CardName = value;
					this.SendPropertyChanged("CardName");
					this.OnCardNameChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CardNumber", DbType="NVarChar(MAX)")]
		public string CardNumber
		{
			get
			{
				return this._CardNumber;
			}
			set
			{
				if ((this._CardNumber != value))
				{
					this.OnCardNumberChanging(value);
					this.SendPropertyChanging();
					this._CardNumber = value;
					this.SendPropertyChanged("CardNumber");
					this.OnCardNumberChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MaskedCreditCardNumber", DbType="NVarChar(MAX)")]
		public string MaskedCreditCardNumber
		{
			get
			{
				return this._MaskedCreditCardNumber;
			}
			set
			{
				if ((this._MaskedCreditCardNumber != value))
				{
					this.OnMaskedCreditCardNumberChanging(value);
					this.SendPropertyChanging();
					this._MaskedCreditCardNumber = value;
					this.SendPropertyChanged("MaskedCreditCardNumber");
					this.OnMaskedCreditCardNumberChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CardCvv2", DbType="NVarChar(MAX)")]
		public string CardCvv2
		{
			get
			{
				return this._CardCvv2;
			}
			set
			{
				if ((this._CardCvv2 != value))
				{
					this.OnCardCvv2Changing(value);
					this.SendPropertyChanging();
					this._CardCvv2 = value;
					this.SendPropertyChanged("CardCvv2");
					this.OnCardCvv2Changed();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CardExpirationMonth", DbType="NVarChar(MAX)")]
		public string CardExpirationMonth
		{
			get
			{
				return this._CardExpirationMonth;
			}
			set
			{
				if ((this._CardExpirationMonth != value))
				{
					this.OnCardExpirationMonthChanging(value);
					this.SendPropertyChanging();
					this._CardExpirationMonth = value;
					this.SendPropertyChanged("CardExpirationMonth");
					this.OnCardExpirationMonthChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CardExpirationYear", DbType="NVarChar(MAX)")]
		public string CardExpirationYear
		{
			get
			{
				return this._CardExpirationYear;
			}
			set
			{
				if ((this._CardExpirationYear != value))
				{
					this.OnCardExpirationYearChanging(value);
					this.SendPropertyChanging();
					this._CardExpirationYear = value;
					this.SendPropertyChanged("CardExpirationYear");
					this.OnCardExpirationYearChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AuthorizationTransactionId", DbType="NVarChar(MAX)")]
		public string AuthorizationTransactionId
		{
			get
			{
				return this._AuthorizationTransactionId;
			}
			set
			{
				if ((this._AuthorizationTransactionId != value))
				{
					this.OnAuthorizationTransactionIdChanging(value);
					this.SendPropertyChanging();
					this._AuthorizationTransactionId = value;
					this.SendPropertyChanged("AuthorizationTransactionId");
					this.OnAuthorizationTransactionIdChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AuthorizationTransactionCode", DbType="NVarChar(MAX)")]
		public string AuthorizationTransactionCode
		{
			get
			{
				return this._AuthorizationTransactionCode;
			}
			set
			{
				if ((this._AuthorizationTransactionCode != value))
				{
					this.OnAuthorizationTransactionCodeChanging(value);
					this.SendPropertyChanging();
					this._AuthorizationTransactionCode = value;
					this.SendPropertyChanged("AuthorizationTransactionCode");
					this.OnAuthorizationTransactionCodeChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AuthorizationTransactionResult", DbType="NVarChar(MAX)")]
		public string AuthorizationTransactionResult
		{
			get
			{
				return this._AuthorizationTransactionResult;
			}
			set
			{
				if ((this._AuthorizationTransactionResult != value))
				{
					this.OnAuthorizationTransactionResultChanging(value);
					this.SendPropertyChanging();
					this._AuthorizationTransactionResult = value;
					this.SendPropertyChanged("AuthorizationTransactionResult");
					this.OnAuthorizationTransactionResultChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CaptureTransactionId", DbType="NVarChar(MAX)")]
		public string CaptureTransactionId
		{
			get
			{
				return this._CaptureTransactionId;
			}
			set
			{
				if ((this._CaptureTransactionId != value))
				{
					this.OnCaptureTransactionIdChanging(value);
					this.SendPropertyChanging();
					this._CaptureTransactionId = value;
					this.SendPropertyChanged("CaptureTransactionId");
					this.OnCaptureTransactionIdChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CaptureTransactionResult", DbType="NVarChar(MAX)")]
		public string CaptureTransactionResult
		{
			get
			{
				return this._CaptureTransactionResult;
			}
			set
			{
				if ((this._CaptureTransactionResult != value))
				{
					this.OnCaptureTransactionResultChanging(value);
					this.SendPropertyChanging();
					this._CaptureTransactionResult = value;
					this.SendPropertyChanged("CaptureTransactionResult");
					this.OnCaptureTransactionResultChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SubscriptionTransactionId", DbType="NVarChar(MAX)")]
		public string SubscriptionTransactionId
		{
			get
			{
				return this._SubscriptionTransactionId;
			}
			set
			{
				if ((this._SubscriptionTransactionId != value))
				{
					this.OnSubscriptionTransactionIdChanging(value);
					this.SendPropertyChanging();
					this._SubscriptionTransactionId = value;
					this.SendPropertyChanged("SubscriptionTransactionId");
					this.OnSubscriptionTransactionIdChanged();
				}
			}
		}

		/// <summary>
		/// PaidDateUtc maps to SQL datetime, which stores time in steps of about 3.33 ms, so a
		/// value read back may differ in its last ticks from the one assigned. The setter neither
		/// converts nor checks DateTime.Kind, and DateTime's != compares ticks only. A local time
		/// with the same ticks as the stored value therefore counts as no change.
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
				// For the nullable date, null against a value is a change and null against null is
				// not, so clearing an already-empty PaidDateUtc raises nothing.
				if ((this._PaidDateUtc != value))
				{
					this.OnPaidDateUtcChanging(value);
					this.SendPropertyChanging();
					this._PaidDateUtc = value;
					this.SendPropertyChanged("PaidDateUtc");
					this.OnPaidDateUtcChanged();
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
					this.OnShippingMethodChanging(value);
					this.SendPropertyChanging();
					this._ShippingMethod = value;
					this.SendPropertyChanged("ShippingMethod");
					this.OnShippingMethodChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShippingRateComputationMethodSystemName", DbType="NVarChar(MAX)")]
		public string ShippingRateComputationMethodSystemName
		{
			get
			{
				return this._ShippingRateComputationMethodSystemName;
			}
			set
			{
				if ((this._ShippingRateComputationMethodSystemName != value))
				{
					this.OnShippingRateComputationMethodSystemNameChanging(value);
					this.SendPropertyChanging();
					this._ShippingRateComputationMethodSystemName = value;
					this.SendPropertyChanged("ShippingRateComputationMethodSystemName");
					this.OnShippingRateComputationMethodSystemNameChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomValuesXml", DbType="NVarChar(MAX)")]
		public string CustomValuesXml
		{
			get
			{
				return this._CustomValuesXml;
			}
			set
			{
				if ((this._CustomValuesXml != value))
				{
					this.OnCustomValuesXmlChanging(value);
					this.SendPropertyChanging();
					this._CustomValuesXml = value;
					this.SendPropertyChanged("CustomValuesXml");
					this.OnCustomValuesXmlChanged();
				}
			}
		}

		/// <summary>
		/// Deleted changes only this column's value; nothing in this class removes the row or hides
		/// it from queries.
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
					this.OnDeletedChanging(value);
					this.SendPropertyChanging();
					this._Deleted = value;
					this.SendPropertyChanged("Deleted");
					this.OnDeletedChanged();
				}
			}
		}

		/// <summary>
		/// The mapping gives CreatedOnUtc no default, and the constructor leaves it at
		/// DateTime.MinValue, which is below SQL Server datetime's range. Saving an order without
		/// setting it therefore fails with an out-of-range error instead of storing a date.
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
					this.OnCreatedOnUtcChanging(value);
					this.SendPropertyChanging();
					this._CreatedOnUtc = value;
					this.SendPropertyChanged("CreatedOnUtc");
					this.OnCreatedOnUtcChanged();
				}
			}
		}

		/// <summary>
		/// ConfirmPayment and the six ConfirmPayment columns after it are all nullable, so an order
		/// can be saved with none of them set; this class does not require them to be filled
		/// together.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ConfirmPayment", DbType="Int")]
		public System.Nullable<int> ConfirmPayment
		{
			get
			{
				return this._ConfirmPayment;
			}
			set
			{
				// Lifted != on int?: null against 0 is a change, so moving ConfirmPayment from
				// null to 0 raises both events, while null to null raises nothing.
				if ((this._ConfirmPayment != value))
				{
					this.OnConfirmPaymentChanging(value);
					this.SendPropertyChanging();
					this._ConfirmPayment = value;
					this.SendPropertyChanged("ConfirmPayment");
					this.OnConfirmPaymentChanged();
				}
			}
		}

		/// <summary>
		/// VarChar(50) is non-Unicode and holds at most 50 characters. The setter accepts longer
		/// strings, so the limit is met only when the row reaches the database, and characters
		/// outside the column's code page may not survive.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ConfirmPaymentBankAccountName", DbType="VarChar(50)")]
		public string ConfirmPaymentBankAccountName
		{
			get
			{
				return this._ConfirmPaymentBankAccountName;
			}
			set
			{
				if ((this._ConfirmPaymentBankAccountName != value))
				{
					this.OnConfirmPaymentBankAccountNameChanging(value);
					this.SendPropertyChanging();
					this._ConfirmPaymentBankAccountName = value;
					this.SendPropertyChanged("ConfirmPaymentBankAccountName");
					this.OnConfirmPaymentBankAccountNameChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ConfirmPaymentBankAccountNumber", DbType="VarChar(50)")]
		public string ConfirmPaymentBankAccountNumber
		{
			get
			{
				return this._ConfirmPaymentBankAccountNumber;
			}
			set
			{
				if ((this._ConfirmPaymentBankAccountNumber != value))
				{
					this.OnConfirmPaymentBankAccountNumberChanging(value);
					this.SendPropertyChanging();
					this._ConfirmPaymentBankAccountNumber = value;
					this.SendPropertyChanged("ConfirmPaymentBankAccountNumber");
					this.OnConfirmPaymentBankAccountNumberChanged();
				}
			}
		}

		/// <summary>
		/// Decimal(18,0) keeps no fractional digits. An amount assigned as 150000.75 is stored as a
		/// whole number, while the in-memory value keeps the fraction until the order is reloaded.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ConfirmPaymentAmount", DbType="Decimal(18,0)")]
		public System.Nullable<decimal> ConfirmPaymentAmount
		{
			get
			{
				return this._ConfirmPaymentAmount;
			}
			set
			{
				if ((this._ConfirmPaymentAmount != value))
				{
					this.OnConfirmPaymentAmountChanging(value);
					this.SendPropertyChanging();
					this._ConfirmPaymentAmount = value;
					this.SendPropertyChanged("ConfirmPaymentAmount");
					this.OnConfirmPaymentAmountChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ConfirmPaymentBankReceiver", DbType="VarChar(50)")]
		public string ConfirmPaymentBankReceiver
		{
			get
			{
				return this._ConfirmPaymentBankReceiver;
			}
			set
			{
				if ((this._ConfirmPaymentBankReceiver != value))
				{
					this.OnConfirmPaymentBankReceiverChanging(value);
					this.SendPropertyChanging();
					this._ConfirmPaymentBankReceiver = value;
					this.SendPropertyChanged("ConfirmPaymentBankReceiver");
					this.OnConfirmPaymentBankReceiverChanged();
				}
			}
		}

		/// <summary>
		/// SmallDateTime keeps minutes only and covers a narrower range than datetime. Seconds in
		/// ConfirmPaymentDate and ConfirmPaymentSubmittedDate are lost on save, so 10:15:42 comes
		/// back without its seconds, and dates outside that range are rejected.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ConfirmPaymentDate", DbType="SmallDateTime")]
		public System.Nullable<System.DateTime> ConfirmPaymentDate
		{
			get
			{
				return this._ConfirmPaymentDate;
			}
			set
			{
				if ((this._ConfirmPaymentDate != value))
				{
					this.OnConfirmPaymentDateChanging(value);
					this.SendPropertyChanging();
					this._ConfirmPaymentDate = value;
					this.SendPropertyChanged("ConfirmPaymentDate");
					this.OnConfirmPaymentDateChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ConfirmPaymentSubmittedDate", DbType="SmallDateTime")]
		public System.Nullable<System.DateTime> ConfirmPaymentSubmittedDate
		{
			get
			{
				return this._ConfirmPaymentSubmittedDate;
			}
			set
			{
				if ((this._ConfirmPaymentSubmittedDate != value))
				{
					this.OnConfirmPaymentSubmittedDateChanging(value);
					this.SendPropertyChanging();
					this._ConfirmPaymentSubmittedDate = value;
					this.SendPropertyChanged("ConfirmPaymentSubmittedDate");
					this.OnConfirmPaymentSubmittedDateChanged();
				}
			}
		}

		/// <summary>
		/// CanBeNull=false marks PaymentMethod as a non-null column, yet the setter accepts null
		/// and the constructor leaves it null, so a new order has to receive a value here before it
		/// is saved.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PaymentMethod", DbType="VarChar(50)", CanBeNull=false)]
		public string PaymentMethod
		{
			get
			{
				return this._PaymentMethod;
			}
			set
			{
				if ((this._PaymentMethod != value))
				{
					this.OnPaymentMethodChanging(value);
					this.SendPropertyChanging();
					this._PaymentMethod = value;
					this.SendPropertyChanged("PaymentMethod");
					this.OnPaymentMethodChanged();
				}
			}
		}

		/// <summary>
		/// LINQ to SQL change tracking subscribes to this event on entities that implement
		/// INotifyPropertyChanging. It copies the original values on the first notification instead
		/// of snapshotting every loaded object up front.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;

		/// <summary>
		/// Carries the property name, so listeners such as UI bindings can refresh a single column
		/// after its field has been written.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanging with one shared args object whose PropertyName is empty, so
		/// listeners learn that this order is about to change but not which column, and no
		/// allocation happens per assignment. With no subscribers the null check makes it a no-op.
		/// Because it is protected virtual, a derived class can override it, and every setter then
		/// goes through the override.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Allocates a new args object per call, carrying the name string the setter passes. Those
		/// names are literals, so renaming a property without updating its string leaves listeners
		/// receiving the old name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Static and initialized once, before the type is first used, then shared by every Order
		/// instance. SendPropertyChanging therefore never finds it null, even though it is declared
		/// at the end of the class.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	}
}
