/*
 * Stores and reads gift cards through the gift card repository, publishing an entity event after
 * each insert or update. Reads filter either by activation and coupon code or by the order whose
 * items bought the cards, and new coupon codes are cut from a fresh GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Orders;
using Albelio.Services.Events;

namespace Albelio.Services.Orders
{
    /// <summary>
    /// Gift card service
    /// </summary>
    public partial class GiftCardService : IGiftCardService
    {
        private readonly IRepository<GiftCard> _giftCardRepository;
        private readonly IEventPublisher _eventPublisher;

        public GiftCardService(IRepository<GiftCard> giftCardRepository, IEventPublisher eventPublisher)
        {
            this._giftCardRepository = giftCardRepository;
            this._eventPublisher = eventPublisher;
        }

        /// <summary>
        /// Both filters are optional: a null flag or an empty code leaves that field unfiltered.
        /// Newest cards come first, and cards created at the same time are ordered by Id, highest
        /// first.
        /// </summary>
        public virtual IList<GiftCard> GetAllGiftCards(bool? isGiftCardActivated = null, string giftCardCouponCode = null)
        {
            var query = _giftCardRepository.Table;
            if (isGiftCardActivated.HasValue)
                query = query.Where(gc => gc.IsGiftCardActivated == isGiftCardActivated.Value);
            if (!string.IsNullOrEmpty(giftCardCouponCode))
                query = query.Where(gc => gc.GiftCardCouponCode == giftCardCouponCode);
            return query.OrderByDescending(gc => gc.CreatedOnUtc).ThenByDescending(gc => gc.Id).ToList();
        }

        public virtual IList<GiftCard> GetGiftCardsByPurchasedWithOrderId(int purchasedWithOrderId)
        {
            // Id 0 returns an empty list without querying.
            if (purchasedWithOrderId == 0)
                return new List<GiftCard>();
            // Cards not bought with an order item are skipped by the null check; the rest are
            // returned in Id order.
            return _giftCardRepository.Table
                .Where(gc => gc.PurchasedWithOrderItem != null && gc.PurchasedWithOrderItem.OrderId == purchasedWithOrderId)
                .OrderBy(gc => gc.Id)
                .ToList();
        }

        public virtual void InsertGiftCard(GiftCard giftCard)
        {
            if (giftCard == null)
                throw new ArgumentNullException(nameof(giftCard));
            _giftCardRepository.Insert(giftCard);
            // The event is published only after the repository call returns, so a failing insert
            // raises no event.
            _eventPublisher.EntityInserted(giftCard);
        }

        public virtual void UpdateGiftCard(GiftCard giftCard)
        {
            if (giftCard == null)
                throw new ArgumentNullException(nameof(giftCard));
            _giftCardRepository.Update(giftCard);
            _eventPublisher.EntityUpdated(giftCard);
        }

        /// <summary>
        /// Takes the first 13 of the 36 characters of a new GUID's text, so a code is eight hex
        /// digits, a hyphen and four hex digits, such as "3f2a9c1b-7d4e".
        /// </summary>
        public virtual string GenerateGiftCardCode()
        {
            var length = 13;
            var result = Guid.NewGuid().ToString();
            if (result.Length > length)
                result = result.Substring(0, length);
            return result;
        }
    }
}
