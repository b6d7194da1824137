/*
 * Keeps one Saferpay payment token per order, stored as a generic attribute on the order, and maps
 * a token back to its order. Saving, reading and clearing go through the generic attribute
 * service. The reverse lookup queries the attribute repository directly for an order attribute
 * whose value equals the token, then loads the order by that attribute's entity id.
 */
using System.Linq;
using System.Threading.Tasks;
using Albelio.Core.Domain.Common;
using Albelio.Core.Domain.Orders;
using Albelio.Services.Common;
using Albelio.Services.Orders;

namespace Albelio.Plugin.Payments.Saferpay.Services
{
    public interface ISaferpayTokenStore
    {
        Task SaveTokenAsync(Order order, string token);
        Task<string> GetTokenAsync(Order order);
        Task<Order?> FindOrderByTokenAsync(string token);
        Task ClearTokenAsync(Order order);
    }

    public class SaferpayTokenStore : ISaferpayTokenStore
    {
        /// <summary>
        /// The same key is used for saving, reading, clearing and the reverse lookup, so changing
        /// it hides tokens already stored under the old key.
        /// </summary>
        private const string TokenAttrKey = "Saferpay.Token";

        private readonly IGenericAttributeService _genericAttributeService;
        private readonly Albelio.Data.IRepository<GenericAttribute> _gaRepository;
        private readonly IOrderService _orderService;

        public SaferpayTokenStore(
            IGenericAttributeService genericAttributeService,
            Albelio.Data.IRepository<GenericAttribute> gaRepository,
            IOrderService orderService)
        {
            _genericAttributeService = genericAttributeService;
            _gaRepository = gaRepository;
            _orderService = orderService;
        }

        public async Task SaveTokenAsync(Order order, string token)
        {
            await _genericAttributeService.SaveAttributeAsync<string>(order, TokenAttrKey, token);
        }

        public async Task<string?> GetTokenAsync(Order order)
        {
            return await _genericAttributeService.GetAttributeAsync<string>(order, TokenAttrKey);
        }

        public async Task<Order?> FindOrderByTokenAsync(string? token)
        {
            // A null, empty or whitespace token returns null without querying the repository.
            if (string.IsNullOrWhiteSpace(token)) return null;

            var ga = await _gaRepository.GetAllAsync(
                query => query.Where(a =>
                    a.KeyGroup == nameof(Order) &&
                    a.Key == TokenAttrKey &&
                    a.Value == token));

            // If several orders hold the same token, the first row returned is used.
            var match = ga.FirstOrDefault();
            if (match == null) return null;
            return await _orderService.GetOrderByIdAsync(match.EntityId);
        }


        public async Task ClearTokenAsync(Order order)
        {
            // Clearing writes null under the same key rather than calling a separate delete.
            await _genericAttributeService.SaveAttributeAsync<string>(order, TokenAttrKey, null!);
        }
    }
}
