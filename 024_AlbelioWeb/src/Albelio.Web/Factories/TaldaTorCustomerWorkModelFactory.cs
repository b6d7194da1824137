/*
 * Declares the factory method that yields the published customer-work models.
 */
using System.Collections.Generic;
using Albelio.Web.Models.CustomerWork;

namespace Albelio.Web.Factories
{
    public partial interface ICustomerWorkModelFactory
    {
        /// <summary>
        /// Returns every published item at once, with no paging argument.
        /// </summary>
        IList<CustomerWorkModel> GetAllCustomerWorkPublish();
    }
}
