using Albelio.Web.Framework.Controllers;

namespace Albelio.Admin.Controllers
{
    /// <summary>
    /// Base controller of the admin area: only customers with the "access admin area" permission come in
    /// </summary>
    [AdminAuthorize]
    public abstract partial class BaseAdminController : BaseController
    {
    }
}
