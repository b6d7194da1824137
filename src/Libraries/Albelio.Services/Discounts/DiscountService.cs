/*
 * Lists and inserts discounts through their repository, publishing an inserted event after each
 * insert so that consumers of that event can react.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Data;
using Albelio.Core.Domain.Discounts;
using Albelio.Services.Events;

namespace Albelio.Services.Discounts
{
    /// <summary>
    /// Discount service
    /// </summary>
    public partial class DiscountService : IDiscountService
    {
        private readonly IRepository<Discount> _discountRepository;
        private readonly IEventPublisher _eventPublisher;

        public DiscountService(IRepository<Discount> discountRepository, IEventPublisher eventPublisher)
        {
            this._discountRepository = discountRepository;
            this._eventPublisher = eventPublisher;
        }

        public virtual IList<Discount> GetAllDiscounts()
        {
            // Sorting by id after name keeps discounts that share a name in a fixed order.
            return _discountRepository.Table.OrderBy(d => d.Name).ThenBy(d => d.Id).ToList();
        }

        public virtual void InsertDiscount(Discount discount)
        {
            if (discount == null)
                throw new ArgumentNullException(nameof(discount));
            // The event is published only after the repository insert, so an insert that throws
            // never raises an event.
            _discountRepository.Insert(discount);
            _eventPublisher.EntityInserted(discount);
        }
    }
}
