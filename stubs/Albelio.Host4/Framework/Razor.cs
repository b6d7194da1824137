// Stand-in for the later platform version: the Razor page base, localizer, HTML helper, models and view component
// that the later-version views of part 024 (the Pacific theme) call.
using Albelio.Services.Localization;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.Extensions.DependencyInjection;

namespace Albelio.Web.Framework.Localization
{
    /// <summary>
    /// A locale resource's text (the key where there is none), shown as HTML
    /// </summary>
    public class LocalizedString : HtmlString
    {
        public LocalizedString(string localized) : base(localized)
        {
            Text = localized;
        }

        public string Text { get; }
    }

    public delegate LocalizedString Localizer(string text, params object[] args);
}

namespace Albelio.Web.Framework.Mvc.Razor
{
    using Albelio.Web.Framework.Localization;

    public abstract class AlbelioRazorPage<TModel> : RazorPage<TModel>
    {
        private Localizer _localizer;

        /// <summary>
        /// The locale resource of the key, formatted with the arguments
        /// </summary>
        public Localizer T => _localizer ??= (text, args) =>
        {
            var resource = Context.RequestServices.GetRequiredService<ILocalizationService>().GetResourceAsync(text).GetAwaiter().GetResult();
            return new LocalizedString(args.Length == 0 ? resource : string.Format(resource, args));
        };
    }
}

namespace Albelio.Web.Framework.UI
{
    /// <summary>
    /// The page's head parts (title, scripts, CSS): none of its members are called by these views
    /// </summary>
    public interface IAlbelioHtmlHelper
    {
    }

    public class AlbelioHtmlHelper : IAlbelioHtmlHelper
    {
    }
}

namespace Albelio.Web.Models.Media
{
    public partial record PictureModel
    {
        public string ImageUrl { get; set; }

        public string Title { get; set; }

        public string AlternateText { get; set; }
    }
}

namespace Albelio.Web.Models.ShoppingCart
{
    using Albelio.Web.Models.Media;

    public partial record MiniShoppingCartModel
    {
        public IList<ShoppingCartItemModel> Items { get; set; } = new List<ShoppingCartItemModel>();

        public int TotalProducts { get; set; }

        public string SubTotal { get; set; }

        public bool DisplayShoppingCartButton { get; set; }

        public bool DisplayCheckoutButton { get; set; }

        public bool CurrentCustomerIsGuest { get; set; }

        public bool AnonymousCheckoutAllowed { get; set; }

        public bool ShowProductImages { get; set; }

        public partial record ShoppingCartItemModel
        {
            public int ProductId { get; set; }

            public string ProductName { get; set; }

            public string ProductSeName { get; set; }

            public int Quantity { get; set; }

            public string UnitPrice { get; set; }

            public string AttributeInfo { get; set; }

            public PictureModel Picture { get; set; } = new();
        }
    }
}

namespace Albelio.Web.Components
{
    using Albelio.Core;
    using Albelio.Core.Domain.Orders;
    using Albelio.Services.Orders;
    using Albelio.Services.Seo;
    using Albelio.Web.Factories;
    using Albelio.Web.Models.ShoppingCart;

    /// <summary>
    /// The theme's mini cart: the signed-in customer's cart (the host shows no product pictures)
    /// </summary>
    public class FlyoutShoppingCartViewComponent(IWorkContext workContext, IStoreContext storeContext, IShoppingCartService shoppingCartService,
        IShoppingCartModelFactory shoppingCartModelFactory, IUrlRecordService urlRecordService, Albelio.Services.Catalog.IProductService productService) : ViewComponent
    {
        public async Task<IViewComponentResult> InvokeAsync()
        {
            var cart = await shoppingCartService.GetShoppingCartAsync(await workContext.GetCurrentCustomerAsync(), ShoppingCartType.ShoppingCart,
                (await storeContext.GetCurrentStoreAsync()).Id);
            var cartModel = await shoppingCartModelFactory.PrepareShoppingCartModelAsync(new ShoppingCartModel(), cart);
            // CurrentCustomerIsGuest, AnonymousCheckoutAllowed and ShowProductImages stay false,
            // and no item gets a picture or attribute text, so views that test them take the false
            // branch.
            var model = new MiniShoppingCartModel
            {
                TotalProducts = cart.Sum(item => item.Quantity),
                SubTotal = cartModel.SubTotal,
                DisplayShoppingCartButton = true,
                DisplayCheckoutButton = cart.Any()
            };
            foreach (var item in cartModel.Items)
                model.Items.Add(new MiniShoppingCartModel.ShoppingCartItemModel
                {
                    ProductId = item.ProductId,
                    ProductName = item.ProductName,
                    ProductSeName = await urlRecordService.GetSeNameAsync(await productService.GetProductByIdAsync(item.ProductId)),
                    Quantity = item.Quantity,
                    UnitPrice = item.UnitPrice
                });
            return View(model);
        }
    }
}
