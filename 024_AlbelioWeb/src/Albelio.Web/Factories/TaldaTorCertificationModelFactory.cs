/*
 * Declares the factory method that yields the certification item models for display.
 */
using System.Collections.Generic;
using Albelio.Web.Models.Certification;

namespace Albelio.Web.Factories
{
    public partial interface  ICertificationModelFactory
    {
        /// <summary>
        /// Returns the whole list with no paging argument.
        /// </summary>
        IList<CertificationItemModel> GetAllCertificationItemListModel();
    }
}
