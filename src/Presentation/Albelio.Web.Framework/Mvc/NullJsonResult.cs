using System.Web.Mvc;

namespace Albelio.Web.Framework.Mvc
{
    /// <summary>
    /// An empty JSON answer (an action that succeeded and has nothing to say)
    /// </summary>
    public class NullJsonResult : JsonResult
    {
        public override void ExecuteResult(ControllerContext context)
        {
            context.HttpContext.Response.ContentType = "application/json";
        }
    }
}
