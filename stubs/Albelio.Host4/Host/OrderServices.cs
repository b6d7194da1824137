// Stand-in for the later platform version: its services of customers, carts, orders, payments, messages and
// plug-ins, doing the real work over the in-memory store.
using System.Text.Json;
using Albelio.Core;
using Albelio.Core.Configuration;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Directory;
using Albelio.Core.Domain.Localization;
using Albelio.Core.Domain.Messages;
using Albelio.Core.Domain.Orders;
using Albelio.Core.Domain.Payments;
using Albelio.Core.Domain.Shipping;
using Albelio.Services.Authentication;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Services.Configuration;
using Albelio.Services.Customers;
using Albelio.Services.Directory;
using Albelio.Services.Events;
using Albelio.Services.Logging;
using Albelio.Services.Messages;
using Albelio.Services.Orders;
using Albelio.Services.Payments;
using Albelio.Services.Plugins;
using Albelio.Services.Tax;
using Albelio.Web.Factories;
using Albelio.Web.Models.ShoppingCart;

namespace Albelio.Host4;

/// <summary>
/// The addresses, currencies, countries, carts, orders and queued e-mails of the host
/// </summary>
public partial class InMemoryStore
{
    public List<Currency> Currencies { get; } = new()
    {
        new Currency { Id = 1, CurrencyCode = "CHF", Rate = 1 },
        new Currency { Id = 2, CurrencyCode = "EUR", Rate = 1.05m }
    };

    public List<Country> Countries { get; } = new()
    {
        new Country { Id = 1, Name = "Switzerland", TwoLetterIsoCode = "CH" },
        new Country { Id = 2, Name = "Liechtenstein", TwoLetterIsoCode = "LI" },
        new Country { Id = 3, Name = "Germany", TwoLetterIsoCode = "DE" },
        new Country { Id = 4, Name = "South Africa", TwoLetterIsoCode = "ZA" }
    };

    public List<Address> Addresses { get; } = new();

    public List<ShoppingCartItem> ShoppingCartItems { get; } = new();

    public List<Order> Orders { get; } = new();

    public List<OrderItem> OrderItems { get; } = new();

    public List<OrderNote> OrderNotes { get; } = new();

    public List<QueuedEmail> QueuedEmails { get; } = new();

    /// <summary>
    /// Adds the entity to the table with the next id
    /// </summary>
    public static void Insert<T>(List<T> table, T entity) where T : BaseEntity
    {
        lock (table)
        {
            entity.Id = table.Count == 0 ? 1 : table.Max(e => e.Id) + 1;
            table.Add(entity);
        }
    }
}

/// <summary>
/// The signed-in customer: the one the sign-in stand-in set for this browser, else the one the setting
/// "SignedInCustomerEmail" names (the administrator by default); the store's one language; the working currency is the
/// primary store currency
/// </summary>
public class WorkContext(InMemoryStore data, IHttpContextAccessor httpContextAccessor, IConfiguration configuration,
    ICurrencyService currencyService, CurrencySettings currencySettings) : IWorkContext
{
    public const string CustomerCookie = "Albelio.Customer";

    public Task<Customer> GetCurrentCustomerAsync()
    {
        var cookie = httpContextAccessor.HttpContext?.Request.Cookies[CustomerCookie];
        var email = configuration["SignedInCustomerEmail"] ?? "admin@albelio.local";
        return Task.FromResult(data.Customers.FirstOrDefault(c => c.Id.ToString() == cookie)
            ?? data.Customers.First(c => c.Email.Equals(email, StringComparison.OrdinalIgnoreCase)));
    }

    public Task<Language> GetWorkingLanguageAsync() => Task.FromResult(data.Languages.First());

    public Task<Currency> GetWorkingCurrencyAsync() => currencyService.GetCurrencyByIdAsync(currencySettings.PrimaryStoreCurrencyId);
}

public class AuthenticationService(IHttpContextAccessor httpContextAccessor) : IAuthenticationService
{
    public Task SignInAsync(Customer customer, bool isPersistent)
    {
        httpContextAccessor.HttpContext.Response.Cookies.Append(WorkContext.CustomerCookie, customer.Id.ToString(),
            new CookieOptions { HttpOnly = true, Expires = isPersistent ? DateTimeOffset.UtcNow.AddDays(30) : null });
        return Task.CompletedTask;
    }
}

public class CustomerService(InMemoryStore data) : ICustomerService, ICustomerRegistrationService
{
    public Task<int[]> GetCustomerRoleIdsAsync(Customer customer, bool showHidden = false) =>
        Task.FromResult(data.CustomerRoleMappings.Where(m => m.CustomerId == customer.Id).Select(m => m.CustomerRoleId).ToArray());

    public Task<Customer> GetCustomerByIdAsync(int customerId) => Task.FromResult(data.Customers.FirstOrDefault(c => c.Id == customerId));

    public Task<Customer> GetCustomerByEmailAsync(string email) =>
        Task.FromResult(data.Customers.FirstOrDefault(c => c.Email.Equals(email?.Trim(), StringComparison.OrdinalIgnoreCase)));
}

public class DirectoryService(InMemoryStore data) : IAddressService, ICurrencyService, ICountryService
{
    public Task<Address> GetAddressByIdAsync(int addressId) => Task.FromResult(data.Addresses.FirstOrDefault(a => a.Id == addressId));

    public Task InsertAddressAsync(Address address)
    {
        InMemoryStore.Insert(data.Addresses, address);
        return Task.CompletedTask;
    }

    public Task<Currency> GetCurrencyByIdAsync(int currencyId) => Task.FromResult(data.Currencies.FirstOrDefault(c => c.Id == currencyId));

    public Task<IList<Country>> GetAllCountriesAsync() => Task.FromResult<IList<Country>>(data.Countries.ToList());

    public Task<Country> GetCountryByAddressAsync(Address address) =>
        Task.FromResult(data.Countries.FirstOrDefault(c => c.Id == address?.CountryId));
}

public class ShoppingCartService(InMemoryStore data, IProductService productService) : IShoppingCartService, IOrderTotalCalculationService, ITaxService
{
    public Task<IList<ShoppingCartItem>> GetShoppingCartAsync(Customer customer, ShoppingCartType? shoppingCartType = null, int storeId = 0)
    {
        lock (data.ShoppingCartItems)
            return Task.FromResult<IList<ShoppingCartItem>>(data.ShoppingCartItems
                .Where(i => i.CustomerId == customer.Id && (shoppingCartType == null || i.ShoppingCartType == shoppingCartType)
                    && (storeId == 0 || i.StoreId == storeId))
                .ToList());
    }

    public async Task<IList<string>> AddToCartAsync(Customer customer, Product product, ShoppingCartType shoppingCartType, int storeId,
        string attributesXml = null, decimal customerEnteredPrice = decimal.Zero, DateTime? rentalStartDate = null,
        DateTime? rentalEndDate = null, int quantity = 1, bool addRequiredProducts = true)
    {
        var warnings = new List<string>();
        if (product == null || product.Deleted || !product.Published)
            warnings.Add("Product is not available.");
        if (quantity <= 0)
            warnings.Add("Quantity should be positive.");
        if (warnings.Any())
            return warnings;

        var item = (await GetShoppingCartAsync(customer, shoppingCartType, storeId)).FirstOrDefault(i => i.ProductId == product.Id);
        if (item != null)
            item.Quantity += quantity;
        else
            InMemoryStore.Insert(data.ShoppingCartItems, new ShoppingCartItem
            {
                CustomerId = customer.Id,
                ProductId = product.Id,
                ShoppingCartType = shoppingCartType,
                StoreId = storeId,
                Quantity = quantity,
                CustomerEnteredPrice = customerEnteredPrice
            });
        return warnings;
    }

    public Task DeleteShoppingCartItemAsync(ShoppingCartItem shoppingCartItem, bool resetCheckoutData = true)
    {
        lock (data.ShoppingCartItems)
            data.ShoppingCartItems.Remove(shoppingCartItem);
        return Task.CompletedTask;
    }

    public async Task<decimal> GetShoppingCartSubTotalAsync(IList<ShoppingCartItem> cart)
    {
        var subTotal = 0m;
        foreach (var item in cart)
            subTotal += ((await productService.GetProductByIdAsync(item.ProductId))?.Price ?? 0) * item.Quantity;
        return subTotal;
    }
}

public class ShoppingCartModelFactory(IProductService productService, IWorkContext workContext) : IShoppingCartModelFactory
{
    public async Task<ShoppingCartModel> PrepareShoppingCartModelAsync(ShoppingCartModel model, IList<ShoppingCartItem> cart, bool isEditable = true)
    {
        var currencyCode = (await workContext.GetWorkingCurrencyAsync())?.CurrencyCode;
        var subTotal = 0m;
        foreach (var item in cart)
        {
            var product = await productService.GetProductByIdAsync(item.ProductId);
            model.Items.Add(new ShoppingCartModel.ShoppingCartItemModel
            {
                Id = item.Id,
                ProductId = item.ProductId,
                ProductName = product?.Name,
                Sku = product?.Sku,
                Quantity = item.Quantity,
                UnitPriceValue = product?.Price ?? 0,
                UnitPrice = $"{product?.Price ?? 0:0.00} {currencyCode}",
                SubTotal = $"{(product?.Price ?? 0) * item.Quantity:0.00} {currencyCode}"
            });
            subTotal += (product?.Price ?? 0) * item.Quantity;
        }
        model.SubTotal = $"{subTotal:0.00} {currencyCode}";
        return model;
    }
}

public class OrderService(InMemoryStore data) : IOrderService
{
    public Task<Order> GetOrderByIdAsync(int orderId) => Task.FromResult(data.Orders.FirstOrDefault(o => o.Id == orderId));

    public Task<Order> GetOrderByGuidAsync(Guid orderGuid) => Task.FromResult(data.Orders.FirstOrDefault(o => o.OrderGuid == orderGuid));

    public Task<IList<Order>> SearchOrdersAsync(int storeId = 0, int customerId = 0, List<int> osIds = null, List<int> psIds = null,
        List<int> ssIds = null, int pageIndex = 0, int pageSize = int.MaxValue)
    {
        lock (data.Orders)
            return Task.FromResult<IList<Order>>(data.Orders
                .Where(o => !o.Deleted && (storeId == 0 || o.StoreId == storeId) && (customerId == 0 || o.CustomerId == customerId)
                    && (osIds == null || osIds.Contains((int)o.OrderStatus)) && (psIds == null || psIds.Contains((int)o.PaymentStatus)))
                .OrderByDescending(o => o.CreatedOnUtc).ThenByDescending(o => o.Id)
                .Skip(pageIndex * pageSize).Take(pageSize).ToList());
    }

    public Task InsertOrderAsync(Order order)
    {
        InMemoryStore.Insert(data.Orders, order);
        return Task.CompletedTask;
    }

    //the orders are kept by reference: an update has nothing more to write
    public Task UpdateOrderAsync(Order order) => Task.CompletedTask;

    public Task DeleteOrderAsync(Order order)
    {
        order.Deleted = true;
        return Task.CompletedTask;
    }

    public Task<IList<OrderItem>> GetOrderItemsAsync(int orderId) =>
        Task.FromResult<IList<OrderItem>>(data.OrderItems.Where(i => i.OrderId == orderId).ToList());

    public Task InsertOrderItemAsync(OrderItem orderItem)
    {
        InMemoryStore.Insert(data.OrderItems, orderItem);
        return Task.CompletedTask;
    }

    public Task<IList<OrderNote>> GetOrderNotesByOrderIdAsync(int orderId)
    {
        lock (data.OrderNotes)
            return Task.FromResult<IList<OrderNote>>(data.OrderNotes.Where(n => n.OrderId == orderId).OrderBy(n => n.Id).ToList());
    }

    public Task InsertOrderNoteAsync(OrderNote orderNote)
    {
        InMemoryStore.Insert(data.OrderNotes, orderNote);
        return Task.CompletedTask;
    }
}

public class OrderProcessingService(IOrderService orderService, IShoppingCartService shoppingCartService, IProductService productService,
    ICustomerService customerService, IWorkContext workContext, IPaymentPluginManager paymentPluginManager,
    IOrderTotalCalculationService orderTotalCalculationService, IWorkflowMessageService workflowMessageService) : IOrderProcessingService
{
    private Task AddNoteAsync(Order order, string note) =>
        orderService.InsertOrderNoteAsync(new OrderNote { OrderId = order.Id, Note = note, CreatedOnUtc = DateTime.UtcNow });

    public async Task<PlaceOrderResult> PlaceOrderAsync(ProcessPaymentRequest processPaymentRequest)
    {
        var result = new PlaceOrderResult();
        var customer = await customerService.GetCustomerByIdAsync(processPaymentRequest.CustomerId);
        var cart = await shoppingCartService.GetShoppingCartAsync(customer, ShoppingCartType.ShoppingCart, processPaymentRequest.StoreId);
        if (!cart.Any())
            result.Errors.Add("Cart is empty");
        var paymentMethod = paymentPluginManager.LoadPluginBySystemName(processPaymentRequest.PaymentMethodSystemName);
        if (paymentMethod == null || !paymentPluginManager.IsPluginActive(paymentMethod))
            result.Errors.Add("Payment method couldn't be loaded");
        if (!result.Success)
            return result;

        processPaymentRequest.OrderTotal = await orderTotalCalculationService.GetShoppingCartSubTotalAsync(cart)
            + await paymentMethod.GetAdditionalHandlingFeeAsync(cart);
        var paymentResult = await paymentMethod.ProcessPaymentAsync(processPaymentRequest);
        foreach (var error in paymentResult.Errors)
            result.Errors.Add(error);
        if (!result.Success)
            return result;

        var currency = await workContext.GetWorkingCurrencyAsync();
        var order = new Order
        {
            OrderGuid = processPaymentRequest.OrderGuid,
            StoreId = processPaymentRequest.StoreId,
            CustomerId = customer.Id,
            BillingAddressId = customer.BillingAddressId ?? 0,
            ShippingAddressId = customer.BillingAddressId,
            OrderStatus = OrderStatus.Pending,
            PaymentStatus = paymentResult.NewPaymentStatus,
            ShippingStatus = ShippingStatus.NotYetShipped,
            PaymentMethodSystemName = processPaymentRequest.PaymentMethodSystemName,
            CustomerCurrencyCode = currency.CurrencyCode,
            CustomerLanguageId = (await workContext.GetWorkingLanguageAsync()).Id,
            CurrencyRate = currency.Rate,
            OrderTotal = processPaymentRequest.OrderTotal,
            CreatedOnUtc = DateTime.UtcNow
        };
        await orderService.InsertOrderAsync(order);
        order.CustomOrderNumber = order.Id.ToString();
        foreach (var item in cart)
        {
            var product = await productService.GetProductByIdAsync(item.ProductId);
            await orderService.InsertOrderItemAsync(new OrderItem { OrderId = order.Id, ProductId = item.ProductId, Quantity = item.Quantity, UnitPrice = product.Price });
            await shoppingCartService.DeleteShoppingCartItemAsync(item);
        }
        await AddNoteAsync(order, "Order placed");

        var queuedEmailIds = await workflowMessageService.SendOrderPlacedCustomerNotificationAsync(order, 0);
        if (queuedEmailIds.Any())
            await AddNoteAsync(order, $"\"Order placed\" email (to customer) has been queued. Queued email identifiers: {string.Join(", ", queuedEmailIds)}.");

        result.PlacedOrder = order;
        return result;
    }

    public Task<bool> CanCancelOrderAsync(Order order) => Task.FromResult(order != null && order.OrderStatus != OrderStatus.Cancelled);

    public async Task CancelOrderAsync(Order order, bool notifyCustomer)
    {
        if (!await CanCancelOrderAsync(order))
            throw new AlbelioException("Cannot do cancel for order.");
        order.OrderStatus = OrderStatus.Cancelled;
        await orderService.UpdateOrderAsync(order);
        await AddNoteAsync(order, "Order has been cancelled");
    }

    public Task<bool> CanMarkOrderAsPaidAsync(Order order) => Task.FromResult(order != null && order.OrderStatus != OrderStatus.Cancelled
        && order.PaymentStatus != PaymentStatus.Paid && order.PaymentStatus != PaymentStatus.Refunded && order.PaymentStatus != PaymentStatus.Voided);

    public async Task MarkOrderAsPaidAsync(Order order)
    {
        if (!await CanMarkOrderAsPaidAsync(order))
            throw new AlbelioException("You can't mark this order as paid");
        order.PaymentStatus = PaymentStatus.Paid;
        order.PaidDateUtc = DateTime.UtcNow;
        if (order.OrderStatus == OrderStatus.Pending)
            order.OrderStatus = OrderStatus.Processing;
        await orderService.UpdateOrderAsync(order);
        await AddNoteAsync(order, "Order has been marked as paid");
    }

    public async Task DeleteOrderAsync(Order order)
    {
        await orderService.DeleteOrderAsync(order);
        await AddNoteAsync(order, "Order has been deleted");
    }

    public async Task ReOrderAsync(Order order)
    {
        var customer = await customerService.GetCustomerByIdAsync(order.CustomerId);
        foreach (var item in await orderService.GetOrderItemsAsync(order.Id))
            await shoppingCartService.AddToCartAsync(customer, await productService.GetProductByIdAsync(item.ProductId),
                ShoppingCartType.ShoppingCart, order.StoreId, quantity: item.Quantity);
    }
}

public class QueuedEmailService(InMemoryStore data, ICustomerService customerService, IStoreContext storeContext,
    IProductService productService, IOrderService orderService) : IQueuedEmailService, IWorkflowMessageService, IMessageTemplateService
{
    public Task InsertQueuedEmailAsync(QueuedEmail queuedEmail)
    {
        InMemoryStore.Insert(data.QueuedEmails, queuedEmail);
        return Task.CompletedTask;
    }

    //the e-mails are kept by reference: an update has nothing more to write
    public Task UpdateQueuedEmailAsync(QueuedEmail queuedEmail) => Task.CompletedTask;

    public Task DeleteQueuedEmailAsync(QueuedEmail queuedEmail)
    {
        lock (data.QueuedEmails)
            data.QueuedEmails.Remove(queuedEmail);
        return Task.CompletedTask;
    }

    public Task<QueuedEmail> GetQueuedEmailByIdAsync(int queuedEmailId) => Task.FromResult(data.QueuedEmails.FirstOrDefault(e => e.Id == queuedEmailId));

    public Task<IList<QueuedEmail>> GetAllQueuedEmailsAsync()
    {
        lock (data.QueuedEmails)
            return Task.FromResult<IList<QueuedEmail>>(data.QueuedEmails.OrderByDescending(e => e.Id).ToList());
    }

    public async Task<IList<int>> SendOrderPlacedCustomerNotificationAsync(Order order, int languageId,
        string attachmentFilePath = null, string attachmentFileName = null)
    {
        var customer = await customerService.GetCustomerByIdAsync(order.CustomerId);
        var store = await storeContext.GetCurrentStoreAsync();
        var lines = new List<string>();
        foreach (var item in await orderService.GetOrderItemsAsync(order.Id))
            lines.Add($"<li>{(await productService.GetProductByIdAsync(item.ProductId))?.Name} x {item.Quantity}: {item.UnitPrice * item.Quantity:0.00} {order.CustomerCurrencyCode}</li>");
        var email = new QueuedEmail
        {
            To = customer.Email,
            Subject = $"{store.Name}. Order receipt #{order.CustomOrderNumber}",
            Body = $"<p>Thanks for your order #{order.CustomOrderNumber}.</p><ul>{string.Concat(lines)}</ul><p>Total: {order.OrderTotal:0.00} {order.CustomerCurrencyCode}</p>",
            AttachmentFilePath = attachmentFilePath,
            AttachmentFileName = attachmentFileName,
            CreatedOnUtc = DateTime.UtcNow
        };
        await InsertQueuedEmailAsync(email);
        return new List<int> { email.Id };
    }
}

/// <summary>
/// The installed plug-ins with their descriptors (from the plugin.json beside each plug-in's assembly; without one, the
/// system name is the name of the plug-in's folder under Plugins/); every
/// installed payment method is active (the host has no page that activates payment methods)
/// </summary>
public class PluginService(InMemoryStore data, IServiceProvider services) : IPluginService, IPluginManager<IPlugin>, IPaymentPluginManager
{
    private static readonly JsonSerializerOptions JsonOptions = new() { PropertyNameCaseInsensitive = true };

    private IEnumerable<IPlugin> Installed()
    {
        foreach (var type in data.InstalledPlugins.ToList())
        {
            var plugin = (IPlugin)services.GetRequiredService(type);
            var folder = Path.GetDirectoryName(type.Assembly.Location);
            var file = Path.Combine(folder, "plugin.json");
            plugin.PluginDescriptor = File.Exists(file)
                ? JsonSerializer.Deserialize<PluginDescriptor>(File.ReadAllText(file), JsonOptions)
                : new PluginDescriptor { SystemName = Path.GetFileName(folder), FriendlyName = Path.GetFileName(folder) };
            plugin.PluginDescriptor.Installed = true;
            yield return plugin;
        }
    }

    public IPlugin FindPluginByTypeInAssembly(Type typeInAssembly) => Installed().FirstOrDefault(p => p.GetType().Assembly == typeInAssembly.Assembly);

    public Task<IPlugin> LoadPluginBySystemNameAsync(string systemName, Customer customer = null, int storeId = 0) =>
        Task.FromResult(Installed().FirstOrDefault(p => p.PluginDescriptor.SystemName.Equals(systemName, StringComparison.InvariantCultureIgnoreCase)));

    public IPaymentMethod LoadPluginBySystemName(string systemName) => LoadPluginBySystemNameAsync(systemName).Result as IPaymentMethod;

    public IList<IPaymentMethod> LoadActivePlugins() => Installed().OfType<IPaymentMethod>().ToList();

    public bool IsPluginActive(IPaymentMethod paymentMethod) => paymentMethod?.PluginDescriptor?.Installed == true;
}

public class PaymentService(IOrderTotalCalculationService orderTotalCalculationService) : IPaymentService
{
    public async Task<decimal> CalculateAdditionalFeeAsync(IList<ShoppingCartItem> cart, decimal fee, bool usePercentage)
    {
        if (fee <= 0)
            return 0;
        var result = usePercentage ? await orderTotalCalculationService.GetShoppingCartSubTotalAsync(cart) * fee / 100m : fee;
        return Math.Round(result, 2);
    }
}

public class Logger(ILogger<Logger> logger) : Albelio.Services.Logging.ILogger
{
    public void Error(string message, Exception exception = null, Customer customer = null) => logger.LogError(exception, "{Message}", message);
}

public class EventPublisher(IServiceProvider services) : IEventPublisher
{
    public async Task PublishAsync<TEvent>(TEvent @event)
    {
        foreach (var consumer in services.GetServices<IConsumer<TEvent>>())
            await consumer.HandleEventAsync(@event);
    }
}
