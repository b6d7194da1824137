using System.Web.Mvc;

namespace Albelio.Web.Framework.Controllers
{
    /// <summary>
    /// Base controller
    /// </summary>
    public abstract partial class BaseController : Controller
    {
    }
}
