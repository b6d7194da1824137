// Stand-in for the later platform version: its service interfaces of orders, checkout, payments, customers and
// messages that the payment and punchout plug-ins call. The plug-ins were written for two platform versions
// (synchronous and asynchronous services): where both forms are called, one interface carries both, each
// defaulting to the other.
using Albelio.Core;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Messages;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;

namespace Albelio.Services.Orders
{
    using Albelio.Services.Payments;

    public interface IOrderService
    {
        Task<Order> GetOrderByIdAsync(int orderId);

        Task<Order> GetOrderByGuidAsync(Guid orderGuid);

        Order GetOrderByGuid(Guid orderGuid) => GetOrderByGuidAsync(orderGuid).GetAwaiter().GetResult();

        /// <summary>
        /// Orders that are not deleted, newest first
        /// </summary>
        Task<IList<Order>> SearchOrdersAsync(int storeId = 0, int customerId = 0, List<int> osIds = null, List<int> psIds = null,
            List<int> ssIds = null, int pageIndex = 0, int pageSize = int.MaxValue);

        Task InsertOrderAsync(Order order);

        Task UpdateOrderAsync(Order order);

        void UpdateOrder(Order order) => UpdateOrderAsync(order).GetAwaiter().GetResult();

        Task DeleteOrderAsync(Order order);

        Task<IList<OrderItem>> GetOrderItemsAsync(int orderId);

        Task InsertOrderItemAsync(OrderItem orderItem);

        Task<IList<OrderNote>> GetOrderNotesByOrderIdAsync(int orderId);

        Task InsertOrderNoteAsync(OrderNote orderNote);

        void InsertOrderNote(OrderNote orderNote) => InsertOrderNoteAsync(orderNote).GetAwaiter().GetResult();
    }

    public class PlaceOrderResult
    {
        public IList<string> Errors { get; } = new List<string>();

        public bool Success => !Errors.Any();

        public Order PlacedOrder { get; set; }
    }

    public interface IOrderProcessingService
    {
        /// <summary>
        /// Places an order from the customer's cart with the payment method of the request
        /// </summary>
        Task<PlaceOrderResult> PlaceOrderAsync(ProcessPaymentRequest processPaymentRequest);

        Task<bool> CanCancelOrderAsync(Order order);

        bool CanCancelOrder(Order order) => CanCancelOrderAsync(order).GetAwaiter().GetResult();

        Task CancelOrderAsync(Order order, bool notifyCustomer);

        void CancelOrder(Order order, bool notifyCustomer) => CancelOrderAsync(order, notifyCustomer).GetAwaiter().GetResult();

        Task<bool> CanMarkOrderAsPaidAsync(Order order);

        bool CanMarkOrderAsPaid(Order order) => CanMarkOrderAsPaidAsync(order).GetAwaiter().GetResult();

        Task MarkOrderAsPaidAsync(Order order);

        void MarkOrderAsPaid(Order order) => MarkOrderAsPaidAsync(order).GetAwaiter().GetResult();

        Task DeleteOrderAsync(Order order);

        /// <summary>
        /// Puts the order's items into the customer's cart again
        /// </summary>
        Task ReOrderAsync(Order order);
    }

    public interface IShoppingCartService
    {
        Task<IList<ShoppingCartItem>> GetShoppingCartAsync(Customer customer, ShoppingCartType? shoppingCartType = null, int storeId = 0);

        Task<IList<string>> AddToCartAsync(Customer customer, Product product, ShoppingCartType shoppingCartType, int storeId,
            string attributesXml = null, decimal customerEnteredPrice = decimal.Zero, DateTime? rentalStartDate = null,
            DateTime? rentalEndDate = null, int quantity = 1, bool addRequiredProducts = true);

        Task DeleteShoppingCartItemAsync(ShoppingCartItem shoppingCartItem, bool resetCheckoutData = true);
    }

    public interface IOrderTotalCalculationService
    {
        Task<decimal> GetShoppingCartSubTotalAsync(IList<ShoppingCartItem> cart);
    }
}

namespace Albelio.Services.Payments
{
    using Albelio.Services.Plugins;
    using Microsoft.AspNetCore.Http;

    public enum PaymentMethodType
    {
        Unknown = 0,
        Standard = 10,
        Redirection = 15,
        Button = 20
    }

    public enum RecurringPaymentType
    {
        NotSupported = 0,
        Manual = 10,
        Automatic = 20
    }

    public partial class ProcessPaymentRequest
    {
        public int StoreId { get; set; }

        public int CustomerId { get; set; }

        public Guid OrderGuid { get; set; }

        public decimal OrderTotal { get; set; }

        public string PaymentMethodSystemName { get; set; }
    }

    public partial class PostProcessPaymentRequest
    {
        public Order Order { get; set; }
    }

    /// <summary>
    /// A result with errors
    /// </summary>
    public abstract class PaymentResult
    {
        public IList<string> Errors { get; set; } = new List<string>();

        public bool Success => !Errors.Any();

        public void AddError(string error) => Errors.Add(error);
    }

    public partial class ProcessPaymentResult : PaymentResult
    {
        public PaymentStatus NewPaymentStatus { get; set; } = PaymentStatus.Pending;
    }

    public partial class CapturePaymentRequest
    {
        public Order Order { get; set; }
    }

    public partial class CapturePaymentResult : PaymentResult
    {
    }

    public partial class RefundPaymentRequest
    {
        public Order Order { get; set; }
    }

    public partial class RefundPaymentResult : PaymentResult
    {
    }

    public partial class VoidPaymentRequest
    {
        public Order Order { get; set; }
    }

    public partial class VoidPaymentResult : PaymentResult
    {
    }

    public partial class CancelRecurringPaymentRequest
    {
        public Order Order { get; set; }
    }

    public partial class CancelRecurringPaymentResult : PaymentResult
    {
    }

    /// <summary>
    /// A payment method plug-in, in its synchronous (earlier) and asynchronous (later) forms: each form defaults
    /// to the other, so a plug-in implements either
    /// </summary>
    public interface IPaymentMethod : IPlugin
    {
        Task<ProcessPaymentResult> ProcessPaymentAsync(ProcessPaymentRequest processPaymentRequest) =>
            Task.FromResult(ProcessPayment(processPaymentRequest));

        ProcessPaymentResult ProcessPayment(ProcessPaymentRequest processPaymentRequest) =>
            ProcessPaymentAsync(processPaymentRequest).GetAwaiter().GetResult();

        /// <summary>
        /// Runs after the order is placed (a redirection method sends the customer to its gateway here)
        /// </summary>
        Task PostProcessPaymentAsync(PostProcessPaymentRequest postProcessPaymentRequest)
        {
            PostProcessPayment(postProcessPaymentRequest);
            return Task.CompletedTask;
        }

        void PostProcessPayment(PostProcessPaymentRequest postProcessPaymentRequest) =>
            PostProcessPaymentAsync(postProcessPaymentRequest).GetAwaiter().GetResult();

        Task<bool> HidePaymentMethodAsync(IList<ShoppingCartItem> cart) => Task.FromResult(HidePaymentMethod(cart));

        bool HidePaymentMethod(IList<ShoppingCartItem> cart) => HidePaymentMethodAsync(cart).GetAwaiter().GetResult();

        Task<decimal> GetAdditionalHandlingFeeAsync(IList<ShoppingCartItem> cart) => Task.FromResult(GetAdditionalHandlingFee(cart));

        decimal GetAdditionalHandlingFee(IList<ShoppingCartItem> cart) => GetAdditionalHandlingFeeAsync(cart).GetAwaiter().GetResult();

        Task<IList<string>> ValidatePaymentFormAsync(IFormCollection form) => Task.FromResult(ValidatePaymentForm(form));

        IList<string> ValidatePaymentForm(IFormCollection form) => ValidatePaymentFormAsync(form).GetAwaiter().GetResult();

        Task<bool> CanRePostProcessPaymentAsync(Order order) => Task.FromResult(CanRePostProcessPayment(order));

        bool CanRePostProcessPayment(Order order) => CanRePostProcessPaymentAsync(order).GetAwaiter().GetResult();

        Task<string> GetPaymentMethodDescriptionAsync() => Task.FromResult(PaymentMethodDescription);

        string PaymentMethodDescription => GetPaymentMethodDescriptionAsync().GetAwaiter().GetResult();

        /// <summary>
        /// The view component of the "payment info" checkout step
        /// </summary>
        string GetPublicViewComponentName();

        PaymentMethodType PaymentMethodType { get; }
    }

    public interface IPaymentService
    {
        /// <summary>
        /// A fixed fee, or a percentage of the cart's subtotal
        /// </summary>
        Task<decimal> CalculateAdditionalFeeAsync(IList<ShoppingCartItem> cart, decimal fee, bool usePercentage);

        decimal CalculateAdditionalFee(IList<ShoppingCartItem> cart, decimal fee, bool usePercentage) =>
            CalculateAdditionalFeeAsync(cart, fee, usePercentage).GetAwaiter().GetResult();
    }

    public interface IPaymentPluginManager
    {
        /// <summary>
        /// The installed payment method of the system name (with its descriptor), or null
        /// </summary>
        IPaymentMethod LoadPluginBySystemName(string systemName);

        IList<IPaymentMethod> LoadActivePlugins();

        bool IsPluginActive(IPaymentMethod paymentMethod);
    }
}

namespace Albelio.Services.Common
{
    public interface IAddressService
    {
        Task<Address> GetAddressByIdAsync(int addressId);

        Address GetAddressById(int addressId) => GetAddressByIdAsync(addressId).GetAwaiter().GetResult();

        Task InsertAddressAsync(Address address);
    }
}

namespace Albelio.Services.Directory
{
    public interface ICurrencyService
    {
        Task<Currency> GetCurrencyByIdAsync(int currencyId);

        Currency GetCurrencyById(int currencyId) => GetCurrencyByIdAsync(currencyId).GetAwaiter().GetResult();
    }

    public interface ICountryService
    {
        Task<IList<Country>> GetAllCountriesAsync();

        Task<Country> GetCountryByAddressAsync(Address address);

        Country GetCountryByAddress(Address address) => GetCountryByAddressAsync(address).GetAwaiter().GetResult();
    }
}

namespace Albelio.Services.Customers
{
    public interface ICustomerService
    {
        Task<int[]> GetCustomerRoleIdsAsync(Customer customer, bool showHidden = false);

        Task<Customer> GetCustomerByIdAsync(int customerId);

        Task<Customer> GetCustomerByEmailAsync(string email);
    }

    public interface ICustomerRegistrationService
    {
    }
}

namespace Albelio.Services.Authentication
{
    public interface IAuthenticationService
    {
        /// <summary>
        /// Signs the browser in as the customer
        /// </summary>
        Task SignInAsync(Customer customer, bool isPersistent);
    }
}

namespace Albelio.Services.Messages
{
    public interface IQueuedEmailService
    {
        Task InsertQueuedEmailAsync(QueuedEmail queuedEmail);

        Task UpdateQueuedEmailAsync(QueuedEmail queuedEmail);

        Task DeleteQueuedEmailAsync(QueuedEmail queuedEmail);

        Task<QueuedEmail> GetQueuedEmailByIdAsync(int queuedEmailId);

        Task<IList<QueuedEmail>> GetAllQueuedEmailsAsync();
    }

    public interface IWorkflowMessageService
    {
        /// <summary>
        /// Queues the "order placed" e-mail to the customer; returns the queued e-mail ids
        /// </summary>
        Task<IList<int>> SendOrderPlacedCustomerNotificationAsync(Order order, int languageId, string attachmentFilePath = null, string attachmentFileName = null);
    }

    public interface IMessageTemplateService
    {
    }
}

namespace Albelio.Services.Logging
{
    public interface ILogger
    {
        void Error(string message, Exception exception = null, Customer customer = null);
    }
}

namespace Albelio.Services.Tax
{
    public interface ITaxService
    {
    }
}

namespace Albelio.Services.Seo
{
    public interface IUrlRecordService
    {
        Task<string> GetActiveSlugAsync(int entityId, string entityName, int languageId);

        Task<string> GetSeNameAsync<T>(T entity, int? languageId = null, bool returnDefaultValue = true,
            bool ensureTwoPublishedLanguages = true) where T : BaseEntity;
    }
}

namespace Albelio.Services.Security
{
    public static partial class StandardPermissionProvider
    {
        public const string ManagePaymentMethods = "ManagePaymentMethods";
    }
}

namespace Albelio.Web.Models.ShoppingCart
{
    public partial record ShoppingCartModel
    {
        public IList<ShoppingCartItemModel> Items { get; set; } = new List<ShoppingCartItemModel>();

        public string SubTotal { get; set; }

        public partial record ShoppingCartItemModel
        {
            public int Id { get; set; }

            public int ProductId { get; set; }

            public string ProductName { get; set; }

            public string Sku { get; set; }

            public int Quantity { get; set; }

            public decimal UnitPriceValue { get; set; }

            public string UnitPrice { get; set; }

            public string SubTotal { get; set; }
        }
    }
}

namespace Albelio.Web.Factories
{
    using Albelio.Web.Models.ShoppingCart;

    public interface IShoppingCartModelFactory
    {
        Task<ShoppingCartModel> PrepareShoppingCartModelAsync(ShoppingCartModel model, IList<ShoppingCartItem> cart,
            bool isEditable = true);
    }
}

namespace Albelio.Data
{
    using Albelio.Core;

    public interface IRepository<TEntity> where TEntity : BaseEntity
    {
        Task<IList<TEntity>> GetAllAsync(Func<IQueryable<TEntity>, IQueryable<TEntity>> func = null);
    }
}
