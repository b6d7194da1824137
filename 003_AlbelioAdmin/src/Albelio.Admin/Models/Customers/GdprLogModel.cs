/*
 * Grid row for one GDPR log entry, with the customer, request type, details and creation time all
 * held as display text.
 */
using Albelio.Web.Framework;
using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.Customers
{
    /// <summary>
    /// Represents a GDPR log model
    /// </summary>
    public class GdprLogModel : BaseAlbelioEntityModel
    {
        #region Properties

        [AlbelioResourceDisplayName("Admin.Customers.GdprLog.Fields.CustomerInfo")]
        public string CustomerInfo { get; set; }

        [AlbelioResourceDisplayName("Admin.Customers.GdprLog.Fields.RequestType")]
        public string RequestType { get; set; }

        [AlbelioResourceDisplayName("Admin.Customers.GdprLog.Fields.RequestDetails")]
        public string RequestDetails { get; set; }

        /// <summary>
        /// CreatedOn is a string, so the grid gets it already formatted and cannot sort or compare
        /// it as a date.
        /// </summary>
        [AlbelioResourceDisplayName("Admin.Customers.GdprLog.Fields.CreatedOn")]
        public string CreatedOn { get; set; }

        #endregion
    }
}
