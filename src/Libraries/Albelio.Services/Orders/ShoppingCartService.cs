/*
 * Adds items to a customer's shopping cart and removes them, keeping the repository and the
 * customer's loaded ShoppingCartItems collection in step. AddToCart checks the product and
 * quantity and reports problems as a list of warnings, not as exceptions, inserting a row only
 * when the list stays empty. DeleteShoppingCartItem can first reset the customer's checkout data
 * for the item's store, then deletes the row.
 */
using System;
using System.Collections.Generic;
using Albelio.Core.Data;
using Albelio.Core.Domain.Catalog;
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Orders;
using Albelio.Services.Customers;

namespace Albelio.Services.Orders
{
    /// <summary>
    /// Shopping cart service
    /// </summary>
    public partial class ShoppingCartService : IShoppingCartService
    {
        private readonly IRepository<ShoppingCartItem> _sciRepository;
        private readonly ICustomerService _customerService;

        public ShoppingCartService(IRepository<ShoppingCartItem> sciRepository, ICustomerService customerService)
        {
            this._sciRepository = sciRepository;
            this._customerService = customerService;
        }

        public virtual void DeleteShoppingCartItem(ShoppingCartItem shoppingCartItem, bool resetCheckoutData = true,
            bool ensureOnlyActiveCheckoutAttributes = false)
        {
            if (shoppingCartItem == null)
                throw new ArgumentNullException(nameof(shoppingCartItem));

            // The item's own customer and store are read here so the reset and the collection
            // removal both use them; the null-conditional below lets an item without a loaded
            // customer still be deleted.
            var customer = shoppingCartItem.Customer;
            var storeId = shoppingCartItem.StoreId;
            if (resetCheckoutData)
                _customerService.ResetCheckoutData(customer, storeId);
            // The row is deleted before the in-memory collection is updated, so later code in the
            // same request no longer sees the item.
            _sciRepository.Delete(shoppingCartItem);
            customer?.ShoppingCartItems.Remove(shoppingCartItem);
        }

        public virtual IList<string> AddToCart(Customer customer, Product product, ShoppingCartType shoppingCartType, int storeId,
            string attributesXml = null, decimal customerEnteredPrice = decimal.Zero, DateTime? rentalStartDate = null,
            DateTime? rentalEndDate = null, int quantity = 1, bool automaticallyAddRequiredProductsIfEnabled = true,
            int cardId = 0, string cardText = "")
        {
            if (customer == null)
                throw new ArgumentNullException(nameof(customer));

            var warnings = new List<string>();
            // A missing, deleted or unpublished product returns at once with one warning and
            // inserts nothing; callers treat an empty list as success.
            if (product == null || product.Deleted || !product.Published)
            {
                warnings.Add("Product is not found");
                return warnings;
            }
            // Zero and negative quantities are rejected the same way; for example, quantity 0
            // gives the single warning "Quantity should be positive".
            if (quantity <= 0)
            {
                warnings.Add("Quantity should be positive");
                return warnings;
            }

            // One timestamp fills both CreatedOnUtc and UpdatedOnUtc, so a new item shows them
            // equal.
            var now = DateTime.UtcNow;
            // Each successful call inserts a new row and never merges with an existing item, so
            // adding the same product twice gives two items.
            var shoppingCartItem = new ShoppingCartItem
            {
                ShoppingCartType = shoppingCartType,
                StoreId = storeId,
                CustomerId = customer.Id,
                ProductId = product.Id,
                Product = product,
                AttributesXml = attributesXml,
                CustomerEnteredPrice = customerEnteredPrice,
                Quantity = quantity,
                CreatedOnUtc = now,
                UpdatedOnUtc = now
            };
            _sciRepository.Insert(shoppingCartItem);
            customer.ShoppingCartItems.Add(shoppingCartItem);
            return warnings;
        }
    }
}
