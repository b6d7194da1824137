// Stand-in for the later platform version: the public cart, checkout and order pages that run a payment method
// (its payment info, ProcessPayment and PostProcessPayment), and the admin pages of queued e-mails and the menu.
using Albelio.Core;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Orders;
using Albelio.Services.Catalog;
using Albelio.Services.Common;
using Albelio.Services.Customers;
using Albelio.Services.Directory;
using Albelio.Services.Events;
using Albelio.Services.Messages;
using Albelio.Services.Orders;
using Albelio.Services.Payments;
using Albelio.Web.Factories;
using Albelio.Web.Framework.Events;
using Albelio.Web.Framework.Menu;
using Albelio.Web.Framework.Mvc.Filters;
using Albelio.Web.Models.ShoppingCart;
using Microsoft.AspNetCore.Mvc;

namespace Albelio.Host4.Controllers;

public class ShoppingCartController(IWorkContext workContext, IStoreContext storeContext, IShoppingCartService shoppingCartService,
    IShoppingCartModelFactory shoppingCartModelFactory, IProductService productService, InMemoryStore data) : Controller
{
    [HttpGet("cart", Name = "ShoppingCart")]
    public async Task<IActionResult> Cart()
    {
        var cart = await shoppingCartService.GetShoppingCartAsync(await workContext.GetCurrentCustomerAsync(), ShoppingCartType.ShoppingCart,
            (await storeContext.GetCurrentStoreAsync()).Id);
        ViewBag.Products = data.Products;
        return View(await shoppingCartModelFactory.PrepareShoppingCartModelAsync(new ShoppingCartModel(), cart));
    }

    [HttpPost("cart/add")]
    public async Task<IActionResult> AddProductToCart(int productId, int quantity = 1)
    {
        var warnings = await shoppingCartService.AddToCartAsync(await workContext.GetCurrentCustomerAsync(),
            await productService.GetProductByIdAsync(productId), ShoppingCartType.ShoppingCart, (await storeContext.GetCurrentStoreAsync()).Id,
            quantity: quantity);
        return warnings.Any() ? BadRequest(string.Join(" ", warnings)) : RedirectToRoute("ShoppingCart");
    }
}

public class CheckoutController(IWorkContext workContext, IStoreContext storeContext, IShoppingCartService shoppingCartService,
    IShoppingCartModelFactory shoppingCartModelFactory, IPaymentPluginManager paymentPluginManager, IOrderProcessingService orderProcessingService,
    IAddressService addressService, ICountryService countryService) : Controller
{
    public record PaymentMethodModel(string SystemName, string Name, string Description, string ViewComponentName);

    public record CheckoutModel(ShoppingCartModel Cart, IList<PaymentMethodModel> PaymentMethods, IList<Albelio.Core.Domain.Directory.Country> Countries,
        IList<string> Errors);

    private async Task<IList<ShoppingCartItem>> CartAsync() => await shoppingCartService.GetShoppingCartAsync(
        await workContext.GetCurrentCustomerAsync(), ShoppingCartType.ShoppingCart, (await storeContext.GetCurrentStoreAsync()).Id);

    private async Task<IActionResult> CheckoutView(IList<string> errors)
    {
        var cart = await CartAsync();
        var methods = new List<PaymentMethodModel>();
        foreach (var method in paymentPluginManager.LoadActivePlugins())
            if (!await method.HidePaymentMethodAsync(cart))
                methods.Add(new PaymentMethodModel(method.PluginDescriptor.SystemName, method.PluginDescriptor.FriendlyName,
                    await method.GetPaymentMethodDescriptionAsync(), method.GetPublicViewComponentName()));
        return View("Index", new CheckoutModel(await shoppingCartModelFactory.PrepareShoppingCartModelAsync(new ShoppingCartModel(), cart),
            methods, await countryService.GetAllCountriesAsync(), errors));
    }

    [HttpGet("checkout", Name = "Checkout")]
    public Task<IActionResult> Index() => CheckoutView(new List<string>());

    /// <summary>
    /// Places the order with the billing address and payment method of the form, then runs the method's PostProcessPayment
    /// </summary>
    [HttpPost("checkout")]
    public async Task<IActionResult> Index(string paymentMethodSystemName, Address billingAddress)
    {
        var paymentMethod = paymentPluginManager.LoadPluginBySystemName(paymentMethodSystemName);
        if (paymentMethod == null)
            return await CheckoutView(new List<string> { "Select a payment method." });
        var errors = await paymentMethod.ValidatePaymentFormAsync(Request.Form);
        if (errors.Any())
            return await CheckoutView(errors);

        var customer = await workContext.GetCurrentCustomerAsync();
        billingAddress.Email ??= customer.Email;
        await addressService.InsertAddressAsync(billingAddress);
        customer.BillingAddressId = billingAddress.Id;

        var result = await orderProcessingService.PlaceOrderAsync(new ProcessPaymentRequest
        {
            StoreId = (await storeContext.GetCurrentStoreAsync()).Id,
            CustomerId = customer.Id,
            OrderGuid = Guid.NewGuid(),
            PaymentMethodSystemName = paymentMethodSystemName
        });
        if (!result.Success)
            return await CheckoutView(result.Errors);

        await paymentMethod.PostProcessPaymentAsync(new PostProcessPaymentRequest { Order = result.PlacedOrder });
        //a redirection method has answered the request itself (a form posted to its gateway)
        if (Response.HasStarted)
            return new EmptyResult();
        return RedirectToRoute("CheckoutCompleted", new { orderId = result.PlacedOrder.Id });
    }

    [HttpGet("checkout/completed/{orderId:int}", Name = "CheckoutCompleted")]
    public IActionResult Completed(int orderId) => View(orderId);
}

public class OrderController(IOrderService orderService, IPaymentPluginManager paymentPluginManager) : Controller
{
    public record OrderDetailsModel(Order Order, IList<OrderItem> Items, IList<OrderNote> Notes, bool CanRePostProcessPayment);

    [HttpGet("orderdetails/{orderId:int}", Name = "OrderDetails")]
    public async Task<IActionResult> Details(int orderId)
    {
        var order = await orderService.GetOrderByIdAsync(orderId);
        if (order == null || order.Deleted)
            return NotFound();
        var paymentMethod = paymentPluginManager.LoadPluginBySystemName(order.PaymentMethodSystemName);
        var canRePost = paymentMethod != null && order.PaymentStatus == Albelio.Core.Domain.Payments.PaymentStatus.Pending
            && order.OrderStatus != OrderStatus.Cancelled && await paymentMethod.CanRePostProcessPaymentAsync(order);
        return View(new OrderDetailsModel(order, await orderService.GetOrderItemsAsync(order.Id), await orderService.GetOrderNotesByOrderIdAsync(order.Id), canRePost));
    }

    /// <summary>
    /// Runs the payment method's PostProcessPayment for the order again (the customer completes a redirection payment)
    /// </summary>
    [HttpPost("orderdetails/{orderId:int}/repost")]
    public async Task<IActionResult> RePostPayment(int orderId)
    {
        var order = await orderService.GetOrderByIdAsync(orderId);
        var paymentMethod = order == null ? null : paymentPluginManager.LoadPluginBySystemName(order.PaymentMethodSystemName);
        if (paymentMethod == null || !await paymentMethod.CanRePostProcessPaymentAsync(order))
            return RedirectToRoute("OrderDetails", new { orderId });
        await paymentMethod.PostProcessPaymentAsync(new PostProcessPaymentRequest { Order = order });
        if (Response.HasStarted)
            return new EmptyResult();
        return RedirectToRoute("OrderDetails", new { orderId });
    }
}

[Area("Admin")]
[AuthorizeAdmin]
public class QueuedEmailController(IQueuedEmailService queuedEmailService) : Controller
{
    public async Task<IActionResult> List() => View("~/Views/Admin/QueuedEmails.cshtml", await queuedEmailService.GetAllQueuedEmailsAsync());

    public async Task<IActionResult> Attachment(int id)
    {
        var email = await queuedEmailService.GetQueuedEmailByIdAsync(id);
        if (email == null || string.IsNullOrEmpty(email.AttachmentFilePath) || !System.IO.File.Exists(email.AttachmentFilePath))
            return NotFound();
        return PhysicalFile(email.AttachmentFilePath, MimeTypes.ApplicationPdf, email.AttachmentFileName);
    }
}

/// <summary>
/// The admin menu, as plug-ins change it when it is created
/// </summary>
[Area("Admin")]
[AuthorizeAdmin]
public class HomeController(IEventPublisher eventPublisher) : Controller
{
    public async Task<IActionResult> Index()
    {
        var root = new AdminMenuItem { SystemName = "Home", Title = "Admin" };
        root.ChildNodes.Add(new AdminMenuItem { SystemName = "Sales", Title = "Sales" });
        root.ChildNodes.Last().ChildNodes.Add(new AdminMenuItem { SystemName = "Queued emails", Title = "Queued emails", Url = Url.Action("List", "QueuedEmail") });
        root.ChildNodes.Add(new AdminMenuItem { SystemName = "Configuration", Title = "Configuration" });
        root.ChildNodes.Last().ChildNodes.Add(new AdminMenuItem { SystemName = "Payment methods", Title = "Payment methods" });
        root.ChildNodes.Last().ChildNodes.Add(new AdminMenuItem { SystemName = "Widgets", Title = "Widgets" });
        root.ChildNodes.Last().ChildNodes.Add(new AdminMenuItem { SystemName = "Local plugins", Title = "Local plugins" });
        await eventPublisher.PublishAsync(new AdminMenuCreatedEvent(root));
        return View("~/Views/Admin/Menu.cshtml", root);
    }
}
