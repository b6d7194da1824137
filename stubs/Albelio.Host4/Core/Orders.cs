// Stand-in for the later platform version: its entities of orders, checkout, payments, customers and messages
// that the payment and punchout plug-ins call.
namespace Albelio.Core
{
    using Albelio.Core.Domain.Customers;
    using Albelio.Core.Domain.Directory;

    /// <summary>
    /// An error of the platform that the caller is meant to see
    /// </summary>
    public class AlbelioException : Exception
    {
        public AlbelioException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The customer, language and currency of the request
    /// </summary>
    public interface IWorkContext
    {
        Task<Customer> GetCurrentCustomerAsync();

        Task<Domain.Localization.Language> GetWorkingLanguageAsync();

        Task<Currency> GetWorkingCurrencyAsync();
    }
}

namespace Albelio.Core.Domain.Common
{
    public partial class Address : BaseEntity
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string Company { get; set; }

        public int? CountryId { get; set; }

        public string City { get; set; }

        public string Address1 { get; set; }

        public string ZipPostalCode { get; set; }
    }

    public partial class GenericAttribute : BaseEntity
    {
        public int EntityId { get; set; }

        public string KeyGroup { get; set; }

        public string Key { get; set; }

        public string Value { get; set; }

        public int StoreId { get; set; }
    }
}

namespace Albelio.Core.Domain.Customers
{
    public partial class Customer : BaseEntity
    {
        public string Email { get; set; }

        public int? BillingAddressId { get; set; }
    }
}

namespace Albelio.Core.Domain.Directory
{
    using Albelio.Core.Configuration;

    public partial class Currency : BaseEntity
    {
        public string CurrencyCode { get; set; }

        /// <summary>
        /// Units of this currency for one unit of the primary store currency
        /// </summary>
        public decimal Rate { get; set; }
    }

    public partial class Country : BaseEntity
    {
        public string Name { get; set; }

        public string TwoLetterIsoCode { get; set; }
    }

    public partial class CurrencySettings : ISettings
    {
        public int PrimaryStoreCurrencyId { get; set; }
    }
}

namespace Albelio.Core.Domain.Messages
{
    public partial class QueuedEmail : BaseEntity
    {
        public string To { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public string AttachmentFilePath { get; set; }

        public string AttachmentFileName { get; set; }

        public DateTime CreatedOnUtc { get; set; }

        public DateTime? SentOnUtc { get; set; }
    }
}

namespace Albelio.Core.Domain.Orders
{
    using Albelio.Core.Configuration;
    using Albelio.Core.Domain.Payments;
    using Albelio.Core.Domain.Shipping;

    public enum OrderStatus
    {
        Pending = 10,
        Processing = 20,
        Complete = 30,
        Cancelled = 40
    }

    public enum ShoppingCartType
    {
        ShoppingCart = 1,
        Wishlist = 2
    }

    public partial class Order : BaseEntity
    {
        public Guid OrderGuid { get; set; }

        public string CustomOrderNumber { get; set; }

        public int StoreId { get; set; }

        public int CustomerId { get; set; }

        public int BillingAddressId { get; set; }

        public int? ShippingAddressId { get; set; }

        public int? PickupAddressId { get; set; }

        public bool PickupInStore { get; set; }

        public OrderStatus OrderStatus { get; set; }

        public PaymentStatus PaymentStatus { get; set; }

        public ShippingStatus ShippingStatus { get; set; }

        public string PaymentMethodSystemName { get; set; }

        public string CustomerCurrencyCode { get; set; }

        public int CustomerLanguageId { get; set; }

        public decimal CurrencyRate { get; set; }

        public decimal OrderTotal { get; set; }

        public string AuthorizationTransactionId { get; set; }

        public DateTime? PaidDateUtc { get; set; }

        public bool Deleted { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }

    public partial class OrderItem : BaseEntity
    {
        public int OrderId { get; set; }

        public int ProductId { get; set; }

        public int Quantity { get; set; }

        public decimal UnitPrice { get; set; }
    }

    public partial class OrderNote : BaseEntity
    {
        public int OrderId { get; set; }

        public string Note { get; set; }

        public bool DisplayToCustomer { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }

    public partial class ShoppingCartItem : BaseEntity
    {
        public int StoreId { get; set; }

        public ShoppingCartType ShoppingCartType { get; set; }

        public int CustomerId { get; set; }

        public int ProductId { get; set; }

        public int Quantity { get; set; }

        public decimal CustomerEnteredPrice { get; set; }
    }

    public partial class ShoppingCartSettings : ISettings
    {
    }
}

namespace Albelio.Core.Domain.Shipping
{
    public enum ShippingStatus
    {
        ShippingNotRequired = 10,
        NotYetShipped = 20,
        PartiallyShipped = 25,
        Shipped = 30,
        Delivered = 40
    }
}

namespace Albelio.Core.Domain.Payments
{
    using Albelio.Core.Configuration;

    public enum PaymentStatus
    {
        Pending = 10,
        Authorized = 20,
        Paid = 30,
        Refunded = 40,
        Voided = 50
    }

    public partial class PaymentSettings : ISettings
    {
    }
}
