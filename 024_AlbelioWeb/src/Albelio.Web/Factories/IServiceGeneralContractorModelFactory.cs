/*
 * Declares one factory method that returns a list of general contractor service item models.
 */
using System.Collections.Generic;
using Albelio.Web.Models.Service;

namespace Albelio.Web.Factories
{
    public partial interface IServiceGeneralContractorModelFactory 
    {
        IList<ServiceGeneralContractorItemModel> GetAllServiceItemListModel();
    }
}
