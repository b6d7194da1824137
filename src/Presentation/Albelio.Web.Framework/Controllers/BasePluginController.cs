namespace Albelio.Web.Framework.Controllers
{
    /// <summary>
    /// Base controller for plugins
    /// </summary>
    public abstract partial class BasePluginController : BaseController
    {
    }
}
