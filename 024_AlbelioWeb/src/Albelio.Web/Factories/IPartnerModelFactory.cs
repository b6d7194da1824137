/*
 * Declares one factory method that returns a list of partner models.
 */
using System.Collections.Generic;
using Albelio.Web.Models.Partner;

namespace Albelio.Web.Factories
{
    public partial interface IPartnerModelFactory
    {
        IList<PartnerModel> GetAllPartnerPublish();
    }
}
