/*
 * Declares one factory method that returns a list of supplier models.
 */
using System.Collections.Generic;
using Albelio.Web.Models.Supplier;

namespace Albelio.Web.Factories
{
    public partial interface ISupplierModelFactory
    {
        IList<SupplierModel> GetAllSupplierPublish();
    }
}
