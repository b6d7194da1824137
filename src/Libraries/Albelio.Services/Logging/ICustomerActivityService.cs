/*
 * Logs a customer activity by system keyword, for the current customer or a given one, with the
 * comment optionally formatted from parameters, and returns the stored entry.
 */
using Albelio.Core.Domain.Customers;
using Albelio.Core.Domain.Logging;

namespace Albelio.Services.Logging
{
    /// <summary>
    /// Customer activity service interface
    /// </summary>
    public partial interface ICustomerActivityService
    {
        ActivityLog InsertActivity(string systemKeyword, string comment, params object[] commentParams);

        ActivityLog InsertActivity(Customer customer, string systemKeyword, string comment, params object[] commentParams);
    }
}
