// Stand-in for the vendor library obrovex.Albelio.Core: the base of the vendor's widget controllers.
using System.Web.Mvc;
using Albelio.Web.Framework.Controllers;

namespace obrovex.Albelio.Core.Controllers
{
    public abstract class BasePluginPublicController : BasePluginController
    {
        /// <summary>
        /// The answer of a widget that shows nothing
        /// </summary>
        protected readonly ActionResult _emptyContent = new ContentResult { Content = "" };
    }
}
