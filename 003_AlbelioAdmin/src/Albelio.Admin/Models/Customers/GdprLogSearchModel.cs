/*
 * Search filters for the GDPR log list: an email, a request type id, and the dropdown items for
 * request types.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Albelio.Web.Framework;
using Albelio.Web.Framework.Models;

namespace Albelio.Admin.Models.Customers
{
    /// <summary>
    /// Represents a GDPR log search model
    /// </summary>
    public class GdprLogSearchModel : BaseSearchModel
    {
        #region Ctor

        public GdprLogSearchModel()
        {
            // The options list starts empty, so rendering the dropdown before it is filled does
            // not hit a null.
            AvailableRequestTypes = new List<SelectListItem>();
        }

        #endregion

        #region Properties

        [AlbelioResourceDisplayName("Admin.Customers.GdprLog.List.SearchEmail")]
        public string SearchEmail { get; set; }

        /// <summary>
        /// A plain int, so a request that does not post this field binds it as 0. It is matched
        /// against the Value strings of AvailableRequestTypes.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Customers.GdprLog.List.SearchRequestType")]
        public int SearchRequestTypeId { get; set; }
        public IList<SelectListItem> AvailableRequestTypes { get; set; }

        #endregion
    }
}
