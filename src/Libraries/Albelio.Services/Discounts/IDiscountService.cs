/*
 * Contract for listing all discounts and inserting one.
 */
using System.Collections.Generic;
using Albelio.Core.Domain.Discounts;

namespace Albelio.Services.Discounts
{
    /// <summary>
    /// Discount service interface
    /// </summary>
    public partial interface IDiscountService
    {
        IList<Discount> GetAllDiscounts();

        void InsertDiscount(Discount discount);
    }
}
