using Albelio.Web.Framework.Models;

namespace Albelio.Admin.Models.Customers
{
    /// <summary>
    /// Represents a GDPR log list model
    /// </summary>
    public class GdprLogListModel : BasePagedListModel<GdprLogModel>
    {
    }
}
