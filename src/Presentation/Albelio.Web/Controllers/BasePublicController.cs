using Albelio.Web.Framework.Controllers;

namespace Albelio.Web.Controllers
{
    /// <summary>
    /// Base controller of the public store
    /// </summary>
    public abstract partial class BasePublicController : BaseController
    {
    }
}
