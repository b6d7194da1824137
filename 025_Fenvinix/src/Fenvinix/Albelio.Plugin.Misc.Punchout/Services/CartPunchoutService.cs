/*
 * Turns punchout cart requests into shopping cart entries for one customer and store.
 * AddCartItemsAsync can first clear the cart through DeleteCartItemsAsync, then hands each
 * requested item in turn to AddSingleCartItemAsync, which resolves the product through the
 * catalogue service and calls the shopping cart service. Failures in a single item are caught and
 * reported in that item's result rather than thrown, so one bad line does not stop the rest of the
 * batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Customers;
using Albelio.Plugin.Misc.Punchout.Models;
using Albelio.Services.Catalog;
using Albelio.Services.Orders;

namespace Albelio.Plugin.Misc.Punchout.Services
{
    public class CartPunchoutService : ICartPunchoutService
    {
        private readonly IShoppingCartService _shoppingCartService;
        private readonly IProductService _productService;
        private readonly ICatalogueService _catalogueService;
        private readonly ILogger<CartPunchoutService> _logger;

        public CartPunchoutService(
            IShoppingCartService shoppingCartService,
            IProductService productService,
            ICatalogueService catalogueService,
            ILogger<CartPunchoutService> logger)
        {
            _shoppingCartService = shoppingCartService;
            _productService = productService;
            _catalogueService = catalogueService;
            _logger = logger;
        }

        /// <summary>
        /// Returns one result per requested item, in the same order as the input, or null when the
        /// list itself is null. With overwrite set, the existing cart is emptied before anything is
        /// added. The false result from a failed delete is not checked, so adding still goes ahead.
        /// </summary>
        public async Task<List<CartItemResult>> AddCartItemsAsync(Customer customer, List<CartItem> cartItems, int storeId, bool overwrite = false)
        {
            if (cartItems == null)
                return null;

            var results = new List<CartItemResult>();

            if (overwrite)
            {
                _logger.LogDebug("Punchout: deleting existing cart items for customer {CustomerId}, store {StoreId}", 
                    customer.Id, storeId);
                await DeleteCartItemsAsync(customer, storeId);
            }

            // Items are added one after another and awaited in turn, so each add sees the cart as
            // the earlier adds left it.
            foreach (var cartItem in cartItems)
            {
                var result = await AddSingleCartItemAsync(customer, cartItem, storeId);
                results.Add(result);
            }

            // Only successful results are counted here, so a batch of three with one warning logs
            // a count of 2.
            _logger.LogInformation("Punchout: added {Count} items to cart for customer {CustomerId}",
                results.Count(r => r.Success), customer.Id);

            return results;
        }

        /// <summary>
        /// Returns true once every item in the customer's shopping cart for the store has been
        /// deleted. Any exception is logged and turns into false. Items deleted before the failure
        /// stay deleted.
        /// </summary>
        public async Task<bool> DeleteCartItemsAsync(Customer customer, int storeId)
        {
            try
            {
                var currentCart = await _shoppingCartService.GetShoppingCartAsync(customer, Albelio.Core.Domain.Orders.ShoppingCartType.ShoppingCart, storeId);
                // The count is taken before deleting so the log reports how many items were
                // removed.
                var itemCount = currentCart.Count;

                // The loop runs over a copied list, so deleting items cannot change the sequence
                // being looped over.
                foreach (var cartProduct in currentCart.ToList())
                    await _shoppingCartService.DeleteShoppingCartItemAsync(cartProduct, resetCheckoutData: true);

                _logger.LogDebug("Punchout: deleted {Count} cart items for customer {CustomerId}, store {StoreId}",
                    itemCount, customer.Id, storeId);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Punchout: error deleting cart items for customer {CustomerId}, store {StoreId}",
                    customer.Id, storeId);
                return false;
            }
        }

        /// <summary>
        /// Resolves the product by ID, then by SKU, and adds it with the parsed quantity. No
        /// attributes or entered price are passed, and required products are added too. Any
        /// exception becomes a failed result carrying the exception message.
        /// </summary>
        public async Task<CartItemResult> AddSingleCartItemAsync(Customer customer, CartItem cartItem, int storeId)
        {
            try
            {
                // Find the product
                var product = await _catalogueService.FindProductAsync(cartItem.ProductId, cartItem.Sku);
                if (product == null)
                {
                    return new CartItemResult
                    {
                        Success = false,
                        ErrorMessage = $"Product not found by ID '{cartItem.ProductId}' or SKU '{cartItem.Sku}'",
                        ProductId = cartItem.ProductId,
                        Sku = cartItem.Sku
                    };
                }

                // Prepare cart item parameters
                int.TryParse(cartItem.Quantity, out var quantity);
                // A quantity that does not parse, such as "abc", or an empty value, leaves zero,
                // and "-3" parses as negative. Both become 1, while "5" stays 5.
                if (quantity <= 0)
                {
                    quantity = 1; // Default to 1 if no valid quantity specified
                }

                // Create shopping cart item
                var warnings = await _shoppingCartService.AddToCartAsync(
                    customer: customer,
                    product: product,
                    shoppingCartType: Albelio.Core.Domain.Orders.ShoppingCartType.ShoppingCart,
                    storeId: storeId,
                    attributesXml: null,
                    customerEnteredPrice: 0,
                    rentalStartDate: null,
                    rentalEndDate: null,
                    quantity: quantity,
                    addRequiredProducts: true
                );

                // The item counts as added only when the cart service returns no warnings.
                // Otherwise the warnings are joined with ", " into the error message.
                var success = !warnings.Any();

                // On success the result reports the resolved product's own ID and SKU, which can
                // differ from the request when the product was found by the other key.
                return new CartItemResult
                {
                    Success = success,
                    ErrorMessage = success ? null : string.Join(", ", warnings),
                    ProductId = product.Id.ToString(),
                    Sku = product.Sku,
                    ProductName = product.Name,
                    Quantity = quantity
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Punchout: error adding item to cart for customer {CustomerId}. ProductId '{ProductId}', Sku '{Sku}'",
                    customer.Id, cartItem.ProductId, cartItem.Sku);
                return new CartItemResult
                {
                    Success = false,
                    ErrorMessage = "Error adding item to cart: " + ex.Message,
                    ProductId = cartItem.ProductId,
                    Sku = cartItem.Sku
                };
            }
        }
    }
}
